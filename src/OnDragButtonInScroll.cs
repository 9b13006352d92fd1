using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Put beside a button inside a scroll view. The button takes the drag events here, so they are
/// passed on to the scroll view to keep it scrolling; and as the button still gets its click when
/// the finger is lifted, IsDragged tells the click handler that the tap was a drag. The click comes
/// before the end of the drag, which clears the flag.
/// </summary>
public class OnDragButtonInScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private bool isDragged;

    public bool IsDragged
    {
        get
        {
            return isDragged;
        }
    }

    private ScrollRect Scroll
    {
        get
        {
            return GetComponentInParent<ScrollRect>();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragged = true;
        Scroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Scroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Scroll.OnEndDrag(eventData);
        isDragged = false;
    }
}
