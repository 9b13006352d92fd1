// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): an ad loads on the next frame and shows at once, nothing is fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Test hook: how many times each format was shown ("banner", "interstitial", "rewarded").</summary>
        public static readonly Dictionary<string, int> Shown = new Dictionary<string, int>();

        /// <summary>Test hook: the last request passed to any LoadAd (its Extras carry "npa").</summary>
        public static AdRequest LastRequest { get; internal set; }

        /// <summary>Test hook: the banners loaded and showing now.</summary>
        public static int VisibleBanners => BannerView.visible.Count;

        public static void Initialize(string appId) => Debug.Log("[Ads] initialized " + appId);

        internal static void CountShown(string format)
        {
            Shown[format] = Shown.GetValueOrDefault(format) + 1;
            Debug.Log("[Ads] " + format + " shown");
        }
    }

    public sealed class AdRequest
    {
        public Dictionary<string, string> Extras { get; private set; }

        public sealed class Builder
        {
            private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build() => new AdRequest { Extras = new Dictionary<string, string>(extras) };
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public sealed class Reward : EventArgs
    {
    }

    /// <summary>What every format shares: loading on the next frame and the events. No load fails here.</summary>
    public abstract class AdBase
    {
        internal bool loaded;
        internal bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            MobileAds.LastRequest = request;
            Engine.NextFrame(() =>
            {
                if (destroyed)
                    return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
                Loaded();
            });
        }

        internal virtual void Loaded()
        {
        }

        public bool IsLoaded() => loaded && !destroyed;

        /// <summary>Opens the loaded ad and closes it at once; it must be loaded again to show again.</summary>
        internal bool Open(string format)
        {
            if (!IsLoaded())
                return false;
            loaded = false;
            MobileAds.CountShown(format);
            return true;
        }

        internal void RaiseClosed() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A banner shows as soon as it has loaded, until Hide (or Destroy).</summary>
    public sealed class BannerView : AdBase
    {
        internal static readonly HashSet<BannerView> visible = new HashSet<BannerView>();

        private bool hidden;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        internal override void Loaded() => Refresh();

        public void Show()
        {
            hidden = false;
            Refresh();
        }

        public void Hide()
        {
            hidden = true;
            Refresh();
        }

        public void Destroy()
        {
            destroyed = true;
            Refresh();
        }

        private void Refresh()
        {
            bool show = loaded && !hidden && !destroyed;
            if (show && visible.Add(this))
                MobileAds.CountShown("banner");
            if (!show && visible.Remove(this))
                Debug.Log("[Ads] banner hidden");
        }
    }

    public sealed class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (Open("interstitial"))
                RaiseClosed();
        }

        public void Destroy() => destroyed = true;
    }

    /// <summary>The one rewarded video: Show opens it, the user is rewarded, then it closes.</summary>
    public sealed class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        private RewardBasedVideoAd()
        {
        }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => LoadAd(request);

        public void Show()
        {
            if (!Open("rewarded"))
                return;
            OnAdRewarded?.Invoke(this, new Reward());
            RaiseClosed();
        }
    }

    /// <summary>A native ad as AdLoader delivers it; its assets are blank.</summary>
    public sealed class UnifiedNativeAd
    {
        public string GetHeadlineText() => "Stand-in ad";
    }

    public sealed class UnifiedNativeAdEventArgs : EventArgs
    {
        public UnifiedNativeAd nativeAd { get; internal set; }
    }

    public sealed class AdLoader : AdBase
    {
        private AdLoader()
        {
        }

        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;

        internal override void Loaded() => OnUnifiedNativeAdLoaded?.Invoke(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd() });

        public sealed class Builder
        {
            public Builder(string adUnitId)
            {
            }

            public Builder ForUnifiedNativeAd() => this;

            public AdLoader Build() => new AdLoader();
        }
    }

    /// <summary>The older native formats; no loader gives one here.</summary>
    public sealed class NativeAppInstallAd
    {
        public Texture2D GetIconTexture() => null;

        public bool RegisterIconImageGameObject(GameObject gameObject) => true;
    }

    public sealed class NativeContentAd
    {
        public Texture2D GetAdChoicesLogoTexture() => null;

        public bool RegisterAdChoicesLogoGameObject(GameObject gameObject) => true;
    }
}
