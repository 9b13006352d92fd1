using System.Collections;
using UnityEngine;

/// <summary>
/// A part of a screen shown and hidden through its CanvasGroup: hidden, it stays active but is
/// transparent and takes no clicks. The fade runs in unscaled time, so it also works while the
/// game is paused.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UIGroup : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup canvasGroup;          //The CanvasGroup of this object
    [SerializeField]
    private float fadeDuration = 0.2f;          //Seconds of a full fade

    private Coroutine fadeCo;

    public void Show()
    {
        Show(false);
    }

    public void Hide()
    {
        Hide(false);
    }

    /// <summary>
    /// Instant skips the fade, e.g. for a change that must not flicker.
    /// </summary>
    public virtual void Show(bool instant)
    {
        Fade(1f, instant);
    }

    public virtual void Hide(bool instant)
    {
        Fade(0f, instant);
    }

    /// <summary>
    /// Clicks follow the target at once; only the alpha takes the fade time. A fade already running
    /// is replaced.
    /// </summary>
    private void Fade(float alpha, bool instant)
    {
        canvasGroup.interactable = alpha > 0f;
        canvasGroup.blocksRaycasts = alpha > 0f;

        if (fadeCo != null)
        {
            StopCoroutine(fadeCo);
            fadeCo = null;
        }

        // An inactive object can't run a coroutine, and nothing of it is seen anyway.
        if (instant || !gameObject.activeInHierarchy)
        {
            canvasGroup.alpha = alpha;
            OnFaded();
            return;
        }

        fadeCo = StartCoroutine(FadeNumerator(alpha));
    }

    private IEnumerator FadeNumerator(float alpha)
    {
        while (canvasGroup.alpha != alpha)
        {
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, alpha, Time.unscaledDeltaTime / fadeDuration);
            yield return null;
        }

        fadeCo = null;
        OnFaded();
    }

    /// <summary>
    /// Runs when the alpha has reached its target. A group stays active either way.
    /// </summary>
    protected virtual void OnFaded()
    {
    }
}
