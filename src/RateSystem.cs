using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prompt asking the player to rate the game, and the way to the game's page in the store.
/// </summary>
public class RateSystem : MonoBehaviour
{
    [SerializeField]
    private UIWindow pnlRate;
    [SerializeField]
    private Button btnRate;
    [SerializeField]
    private Button btnLater;

    #region Singleton
    private static RateSystem _main = null;
    public static RateSystem main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        btnRate.onClick.AddListener(() =>
        {
            OpenAppInMarket();
            pnlRate.Hide();
        });
        btnLater.onClick.AddListener(() => pnlRate.Hide());
    }
    #endregion

    public static void Show()
    {
        main.pnlRate.Show();
    }

    /// <summary>
    /// Google Play opens in its app on Android; the App Store page needs the Apple ID from the API
    /// settings; anywhere else the Google Play page opens in the browser.
    /// </summary>
    public static void OpenAppInMarket()
    {
        switch (VersionController.Platform)
        {
            case VersionController.Platforms.ANDROID:
                Application.OpenURL("market://details?id=" + Application.identifier);
                break;
            case VersionController.Platforms.IOS:
                Application.OpenURL("itms-apps://itunes.apple.com/app/id" + CORE.AppSettings.AppleID);
                break;
            default:
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                break;
        }
    }
}
