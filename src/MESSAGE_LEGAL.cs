using UnityEngine;

/// <summary>
/// Opens the legal pages in the browser. The addresses are set in the scene.
/// </summary>
public class MESSAGE_LEGAL : MonoBehaviour
{
    [SerializeField]
    private string urlPrivacyPolicy;
    [SerializeField]
    private string urlTermsOfUse;

    #region Singleton
    private static MESSAGE_LEGAL _main = null;
    public static MESSAGE_LEGAL main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else Destroy(this);
    }
    #endregion

    public static void OpenPrivacyPolicy()
    {
        Application.OpenURL(main.urlPrivacyPolicy);
    }

    public static void OpenTermsOfUse()
    {
        Application.OpenURL(main.urlTermsOfUse);
    }
}
