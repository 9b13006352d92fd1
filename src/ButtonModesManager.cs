/*
 * Switches one menu button among three display modes by toggling a coming-soon panel and the
 * CanvasGroup's interactivity and opacity, and rebinds its click handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class ButtonModesManager : MonoBehaviour
{    
    [SerializeField] GameObject pnlComingSoon;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Button btnMain;

    public void SetComingSoon()
    {
        pnlComingSoon.SetActive(true);

        canvasGroup.interactable = false;
        // Raycasts stay blocked in every mode, so clicks on a disabled button don't reach UI
        // behind it.
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;
    }

    public void SetUnavailable()
    {
        pnlComingSoon.SetActive(false);

        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 0.25f;
    }

    public void SetAvailable()
    {
        pnlComingSoon.SetActive(false);

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;
    }

    public void SetSingleListener(UnityAction call)
    {
        // Clearing first keeps a single code-added handler, so repeated calls don't stack
        // listeners.
        btnMain.onClick.RemoveAllListeners();
        btnMain.onClick.AddListener(call);
    }
}
