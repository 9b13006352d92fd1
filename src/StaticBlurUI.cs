using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A still, blurred picture of the screen behind a window: the frame is captured once and shown
/// through an image whose material blurs it, so nothing behind is redrawn while the window is open.
/// </summary>
public class StaticBlurUI : MonoBehaviour
{
    [SerializeField]
    private Image imgBlur;                      //Full-screen image with the blur material

    private Texture2D texture;

    /// <summary>
    /// The call runs once the picture is up, e.g. to open the window over it.
    /// </summary>
    public void RenderBlur(UnityAction onRendered)
    {
        StartCoroutine(RenderBlurNumerator(onRendered));
    }

    public void StopBlur()
    {
        imgBlur.gameObject.SetActive(false);
        Destroy(texture);
    }

    IEnumerator RenderBlurNumerator(UnityAction onRendered)
    {
        // The screen can only be read once the frame is drawn.
        yield return new WaitForEndOfFrame();

        texture = ScreenCapture.CaptureScreenshotAsTexture();
        imgBlur.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        imgBlur.gameObject.SetActive(true);

        onRendered();
    }
}
