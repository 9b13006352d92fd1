using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Google Mobile Ads wrapper. The first instance starts the ads SDK and creates the ad units:
/// the rewarded video always, the banner, the interstitial and the native ad only while the ads are
/// not removed. Callers reach the units through the static fields and check them for null.
/// </summary>
public class AdmobAd : MonoBehaviour
{
    #region Var
    [Header("Ad units")]
    [SerializeField] private string appId = "ca-app-pub-3940256099942544~3347511713";                //Google's test app
    [SerializeField] private string idBanner = "ca-app-pub-3940256099942544/6300978111";
    [SerializeField] private string idInterstitial = "ca-app-pub-3940256099942544/1033173712";
    [SerializeField] private string idRewardedVideo = "ca-app-pub-3940256099942544/5224354917";
    [SerializeField] private string idNativeAdUnified = "ca-app-pub-3940256099942544/2247696110";

    // Stored as 0 once the ads are bought off; as 1 while the player asks for non-personalized ads.
    private const string keyAds = "parameter_ads";
    private const string keyNonPersonalizedAds = "parameter_npa";
    #endregion

    #region Units
    public static Banner banner { get; private set; }
    public static Interstitial interstitial { get; private set; }
    /// <summary>
    /// Kept after the ads are removed: the player asks for it and is paid for watching.
    /// </summary>
    public static RewardedVideo rewardedVideo { get; private set; }
    public static NativeAdUnified nativeAdUnified { get; private set; }
    #endregion

    #region Singleton
    private static AdmobAd _main;

    /// <summary>
    /// Only the first instance starts the ads; a duplicate removes only this component. The units
    /// are loaded at once, so the first interstitial is ready by the first match and the banner
    /// waits hidden for the pause.
    /// </summary>
    void Awake()
    {
        if (_main)
        {
            Destroy(this);
            return;
        }
        _main = this;
        MobileAds.Initialize(appId);

        // The SDK keeps one rewarded video for the app, so one wrapper serves the whole run.
        if (rewardedVideo == null) rewardedVideo = new RewardedVideo(idRewardedVideo);
        rewardedVideo.Load(false);

        banner = IsAds ? new Banner(idBanner) : null;
        interstitial = IsAds ? new Interstitial(idInterstitial) : null;
        nativeAdUnified = IsAds ? new NativeAdUnified(idNativeAdUnified) : null;
        banner?.Load(false);
        interstitial?.Load(false);
    }
    #endregion

    #region Ads state
    public static bool IsAds => PlayerPrefs.GetInt(keyAds, 1) == 1;

    /// <summary>
    /// Saves the purchase for good and drops the forced units at once; the rewarded video stays.
    /// </summary>
    public static void RemoveAds()
    {
        PlayerPrefs.SetInt(keyAds, 0);
        PlayerPrefs.Save();
        banner?.Destroy();
        interstitial?.Destroy();
        banner = null;
        interstitial = null;
        nativeAdUnified = null;
    }

    public static bool IsNonPersonalizedAds => PlayerPrefs.GetInt(keyNonPersonalizedAds, 0) == 1;

    /// <summary>
    /// Saved at once; the units already loaded keep their request, the next requests carry it.
    /// </summary>
    public static void SetNonPersonalizedAdsState(bool value)
    {
        PlayerPrefs.SetInt(keyNonPersonalizedAds, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The consent answer: true asks for non-personalized ads. The profile toggle is synced too.
    /// </summary>
    public static void PersonilizedAds(bool isNonPersonalized)
    {
        SetNonPersonalizedAdsState(isNonPersonalized);
        UI_PROFILE.SetNonPersonilizedToggle(isNonPersonalized);
    }

    /// <summary>
    /// A new request for every load, so it always carries the current consent state.
    /// </summary>
    static AdRequest Request
    {
        get
        {
            AdRequest.Builder builder = new AdRequest.Builder();
            if (IsNonPersonalizedAds) builder.AddExtra("npa", "1");
            return builder.Build();
        }
    }
    #endregion

    #region Units
    /// <summary>
    /// One banner at the bottom of the screen, loaded once and then only shown and hidden.
    /// </summary>
    public class Banner
    {
        private readonly string id;
        private BannerView view;
        private bool isShown;

        public Banner(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Replaces the current banner with a new one; false keeps it hidden once loaded.
        /// </summary>
        public void Load(bool show)
        {
            isShown = show;
            view?.Destroy();
            view = new BannerView(id, AdSize.Banner, AdPosition.Bottom);
            // A banner shows itself when loaded, so a hidden one is hidden right then.
            view.OnAdLoaded += (sender, args) =>
            {
                if (!isShown) ((BannerView)sender).Hide();
            };
            view.LoadAd(Request);
        }

        public void Show()
        {
            isShown = true;
            view.Show();
        }

        public void Hide()
        {
            isShown = false;
            view.Hide();
        }

        public void Destroy() => view.Destroy();
    }

    /// <summary>
    /// A full-screen ad. Every closed one is followed by a new load, so the next Show finds one
    /// ready.
    /// </summary>
    public class Interstitial
    {
        private readonly string id;
        private InterstitialAd ad;
        private bool showOnLoad;

        public Interstitial(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// Replaces the current ad with a new one; true shows it as soon as it has loaded.
        /// </summary>
        public void Load(bool show)
        {
            showOnLoad = show;
            ad?.Destroy();
            ad = new InterstitialAd(id);
            ad.OnAdLoaded += (sender, args) =>
            {
                if (showOnLoad) Show();
            };
            ad.OnAdClosed += (sender, args) => Load(false);
            ad.LoadAd(Request);
        }

        /// <summary>
        /// Shows the loaded ad; one still loading is not shown.
        /// </summary>
        public void Show()
        {
            if (!ad.IsLoaded()) return;
            showOnLoad = false;
            ad.Show();
        }

        public void Destroy() => ad.Destroy();
    }

    /// <summary>
    /// The rewarded video. The action given to Show runs once, when the player has earned the
    /// reward; a closed video is followed by a new load.
    /// </summary>
    public class RewardedVideo
    {
        private readonly string id;
        private bool showOnLoad;
        private Action onRewarded;

        public RewardedVideo(string id)
        {
            this.id = id;

            // Joined once: the wrapper lives as long as the SDK's one rewarded video.
            RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
            video.OnAdLoaded += (sender, args) =>
            {
                if (showOnLoad) Show(onRewarded);
            };
            video.OnAdRewarded += (sender, args) =>
            {
                Action reward = onRewarded;
                onRewarded = null;
                reward?.Invoke();
            };
            video.OnAdClosed += (sender, args) => LoadAd(false);
        }

        /// <summary>
        /// Loads a video with no reward action; true shows it as soon as it has loaded.
        /// </summary>
        public void Load(bool show)
        {
            onRewarded = null;
            LoadAd(show);
        }

        /// <summary>
        /// Shows the video and pays through onRewarded (null pays nothing). With none ready, it is
        /// loaded and shown when it arrives.
        /// </summary>
        public void Show(Action onRewarded)
        {
            this.onRewarded = onRewarded;
            if (!RewardBasedVideoAd.Instance.IsLoaded())
            {
                LoadAd(true);
                return;
            }
            showOnLoad = false;
            RewardBasedVideoAd.Instance.Show();
        }

        void LoadAd(bool show)
        {
            showOnLoad = show;
            RewardBasedVideoAd.Instance.LoadAd(Request, id);
        }
    }

    /// <summary>
    /// A unified native ad, loaded on request; its assets are for the screen that asked.
    /// </summary>
    public class NativeAdUnified
    {
        private readonly string id;

        public NativeAdUnified(string id)
        {
            this.id = id;
        }

        public void Load()
        {
            AdLoader loader = new AdLoader.Builder(id).ForUnifiedNativeAd().Build();
            loader.OnUnifiedNativeAdLoaded += (sender, args) => Debug.Log("Native ad loaded: " + args.nativeAd.GetHeadlineText());
            loader.LoadAd(Request);
        }
    }
    #endregion
}
