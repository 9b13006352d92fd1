/*
 * Controls a car's overhead label. It toggles and colours the arrow and nickname, sets the
 * nickname text, and fades the whole group through the canvas group alpha.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CAR_UI : MonoBehaviour
{
    [SerializeField] private Image imgArrow = default;
    [SerializeField] private TextMeshProUGUI txtNickName = default;
    [SerializeField] private CanvasGroup canvasGroup = default;

    /// <summary>
    /// Skips SetActive when the object's own state already matches.
    /// </summary>
    public void Arrow(bool enable)
    {
        if (imgArrow.gameObject.activeSelf == enable)
            return;
        imgArrow.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Uses the same early return as Arrow; only activeSelf is compared, so a hidden parent makes
    /// no difference.
    /// </summary>
    public void NickName(bool enable)
    {
        if (txtNickName.gameObject.activeSelf == enable)
            return;
        txtNickName.gameObject.SetActive(enable);
    }

    public void NickNameSet(string value)
    {
        txtNickName.text = value;
    }

    /// <summary>
    /// The colour is assigned only when it differs from the current one.
    /// </summary>
    public void NickNameSetColor(Color value)
    {
        if (txtNickName.color == value)
            return;
        txtNickName.color = value;
    }
    public void ArrowSetColor(Color value)
    {
        if (imgArrow.color == value)
            return;
        imgArrow.color = value;
    }

    /// <summary>
    /// The value goes straight to alpha, where 0 hides the label and 1 shows it fully.
    /// </summary>
    public void SetTransition(float value)
    {
        canvasGroup.alpha = value;
    }

    /// <summary>
    /// Destroys the whole object, not just this component.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }


}
