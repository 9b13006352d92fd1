using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A horizontal scroll view of pages, one item each. The page is the item nearest the scroll
/// position; OnPageChange reports each change of it, whether the player scrolled or ChangePage
/// turned it.
/// </summary>
public class ScrollManager : MonoBehaviour
{
    [Serializable]
    public class PageEvent : UnityEvent<int> { }

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject itemPrefab;              //One page of the list
    [SerializeField]
    private PageEvent onPageChange = new PageEvent();

    private readonly List<GameObject> items = new List<GameObject>();
    private int page;

    public PageEvent OnPageChange
    {
        get
        {
            return onPageChange;
        }
    }

    /// <summary>
    /// The page shown, 0 for the first item.
    /// </summary>
    public int value
    {
        get
        {
            return page;
        }
    }

    private void Awake()
    {
        scrollRect.onValueChanged.AddListener(OnScroll);
    }

    /// <summary>
    /// Replaces the items and goes back to the first page without reporting it.
    /// </summary>
    public void CreateItems(int count)
    {
        items.ForEach(x => Destroy(x));
        items.Clear();

        for (int i = 0; i < count; i++)
        {
            items.Add(Instantiate(itemPrefab, scrollRect.content));
        }

        // The page is set first, so the scroll back reads as no change.
        page = 0;
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Scrolls to the page; OnPageChange runs only if it is another page than the one shown.
    /// </summary>
    public void ChangePage(int id)
    {
        scrollRect.horizontalNormalizedPosition = items.Count > 1 ? (float)id / (items.Count - 1) : 0f;
    }

    private void OnScroll(Vector2 position)
    {
        int id = Mathf.RoundToInt(position.x * (items.Count - 1));

        if (id == page) return;

        page = id;
        onPageChange.Invoke(page);
    }
}
