// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): an ad loads on the next frame and shows at once, nothing is fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Test hook: how many times each format was shown ("banner", "interstitial", "rewarded").
        /// </summary>
        public static readonly Dictionary<string, int> Shown = new Dictionary<string, int>();

        /// <summary>
        /// Test hook: the last request passed to any LoadAd (its Extras carry "npa").
        /// </summary>
        public static AdRequest LastRequest { get; internal set; }

        /// <summary>
        /// Test hook: the banners loaded and showing now.
        /// </summary>
        public static int VisibleBanners { get { return BannerView.visible.Count; } }

        public static void Initialize(string appId)
        {
            Debug.Log("[Ads] initialized " + appId);
        }

        internal static void CountShown(string format)
        {
            int n;
            Shown.TryGetValue(format, out n);
            Shown[format] = n + 1;
            Debug.Log("[Ads] " + format + " shown");
        }

        /// <summary>
        /// Runs the action once, when the engine raises its next frame.
        /// </summary>
        internal static void NextFrame(Action action)
        {
            Action handler = null;
            handler = () =>
            {
                Engine.OnFrame -= handler;
                action();
            };
            Engine.OnFrame += handler;
        }
    }

    public sealed class AdRequest
    {
        private AdRequest()
        {
        }

        public Dictionary<string, string> Extras { get; private set; }

        public sealed class Builder
        {
            private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest { Extras = new Dictionary<string, string>(extras) };
            }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize SmartBanner = new AdSize(-1, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public sealed class Reward : EventArgs
    {
        public string Type { get; internal set; }
        public double Amount { get; internal set; }
    }

    /// <summary>
    /// What every ad format shares: the unit id, loading on the next frame, and the load events.
    /// </summary>
    public abstract class AdBase
    {
        internal readonly string adUnitId;
        internal bool loaded;
        internal bool loading;
        internal bool destroyed;

        internal AdBase(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        internal void Load(AdRequest request, string unitId)
        {
            MobileAds.LastRequest = request;
            if (destroyed || loading)
                return;
            loading = true;
            MobileAds.NextFrame(() =>
            {
                loading = false;
                if (destroyed)
                    return;
                if (string.IsNullOrEmpty(unitId) || request == null)
                {
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
                    return;
                }
                loaded = true;
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
                Loaded();
            });
        }

        internal virtual void Loaded()
        {
        }

        internal void RaiseOpening()
        {
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
        }

        internal void RaiseClosed()
        {
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A banner shows as soon as it has loaded, until Hide (or Destroy).
    /// </summary>
    public sealed class BannerView : AdBase
    {
        internal static readonly HashSet<BannerView> visible = new HashSet<BannerView>();

        private bool hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load(request, adUnitId);
        }

        internal override void Loaded()
        {
            UpdateVisible();
        }

        public void Show()
        {
            hidden = false;
            UpdateVisible();
        }

        public void Hide()
        {
            hidden = true;
            UpdateVisible();
        }

        public void Destroy()
        {
            destroyed = true;
            UpdateVisible();
        }

        private void UpdateVisible()
        {
            bool show = loaded && !hidden && !destroyed;
            if (show && visible.Add(this))
                MobileAds.CountShown("banner");
            if (!show && visible.Remove(this))
                Debug.Log("[Ads] banner hidden");
        }
    }

    /// <summary>
    /// Show opens the loaded ad and closes it at once; it must be loaded again to show again.
    /// </summary>
    public sealed class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load(request, adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                Debug.Log("[Ads] interstitial is not ready yet");
                return;
            }
            loaded = false;
            MobileAds.CountShown("interstitial");
            RaiseOpening();
            RaiseClosed();
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    /// <summary>
    /// The one rewarded video: Show opens it, the user is rewarded, then it closes.
    /// </summary>
    public sealed class RewardBasedVideoAd : AdBase
    {
        private static RewardBasedVideoAd instance;

        private RewardBasedVideoAd() : base(null)
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(request, adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads] rewarded video is not ready yet");
                return;
            }
            loaded = false;
            MobileAds.CountShown("rewarded");
            RaiseOpening();
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Reward { Type = "Reward", Amount = 1 });
            RaiseClosed();
        }
    }

    /// <summary>
    /// A native ad as AdLoader delivers it. Its assets are blank here.
    /// </summary>
    public sealed class UnifiedNativeAd
    {
        internal UnifiedNativeAd()
        {
        }

        public string GetHeadlineText()
        {
            return "Stand-in ad";
        }

        public Texture2D GetIconTexture()
        {
            return new Texture2D(64, 64);
        }
    }

    public sealed class UnifiedNativeAdEventArgs : EventArgs
    {
        public UnifiedNativeAd nativeAd { get; internal set; }
    }

    public sealed class AdLoader : AdBase
    {
        private AdLoader(string adUnitId) : base(adUnitId)
        {
        }

        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;

        public sealed class Builder
        {
            private readonly string adUnitId;

            public Builder(string adUnitId)
            {
                this.adUnitId = adUnitId;
            }

            public Builder ForUnifiedNativeAd()
            {
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader(adUnitId);
            }
        }

        public void LoadAd(AdRequest request)
        {
            Load(request, adUnitId);
        }

        internal override void Loaded()
        {
            loaded = false;
            if (OnUnifiedNativeAdLoaded != null)
                OnUnifiedNativeAdLoaded(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd() });
        }
    }

    /// <summary>
    /// The older app-install native format; no loader gives one here.
    /// </summary>
    public sealed class NativeAppInstallAd
    {
        private NativeAppInstallAd()
        {
        }

        public Texture2D GetIconTexture()
        {
            return new Texture2D(64, 64);
        }

        public bool RegisterIconImageGameObject(GameObject gameObject)
        {
            return gameObject != null;
        }
    }

    /// <summary>
    /// The older content native format; no loader gives one here.
    /// </summary>
    public sealed class NativeContentAd
    {
        private NativeContentAd()
        {
        }

        public Texture2D GetAdChoicesLogoTexture()
        {
            return new Texture2D(16, 16);
        }

        public bool RegisterAdChoicesLogoGameObject(GameObject gameObject)
        {
            return gameObject != null;
        }
    }
}
