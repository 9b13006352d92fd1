using UnityEngine;

/// <summary>
/// A window: a UIGroup whose GameObject is active only while it is shown. Show activates it and
/// fades it in; Hide fades it out, then deactivates it.
/// </summary>
public class UIWindow : UIGroup
{
    public override void Show(bool instant)
    {
        // A window that was closed fades in from transparent.
        if (!gameObject.activeSelf)
        {
            canvasGroup.alpha = 0f;
            gameObject.SetActive(true);
        }

        base.Show(instant);
    }

    protected override void OnFaded()
    {
        if (canvasGroup.alpha == 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
