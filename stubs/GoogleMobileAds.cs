// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): BannerView, InterstitialAd, AdSize,
// AdPosition, AdRequest(.Builder) and AdFailedToLoadEventArgs.
// How it behaves: every LoadAd succeeds at once and raises OnAdLoaded (an interstitial also prints
// "[ads] interstitial loaded"), except an interstitial's while the device is offline, which prints
// "[ads] interstitial failed to load" and raises OnAdFailedToLoad. Banner Show/Hide print "[ads] banner shown" /
// "[ads] banner hidden". InterstitialAd.Show prints "[ads] interstitial shown" and uses the ad up: IsLoaded() is
// false until the next LoadAd. Nothing ever opens, closes or leaves the application, so those events are never
// raised.
using System;

// The open/close/leave events exist for the scripts to subscribe to; the stand-in never raises them.
#pragma warning disable CS0067

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { Console.WriteLine("[ads] banner shown"); }

        public void Hide() { Console.WriteLine("[ads] banner hidden"); }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (!UnityEngine.EngineHost.Online)
            {
                Console.WriteLine("[ads] interstitial failed to load");
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No network" });
                return;
            }
            loaded = true;
            Console.WriteLine("[ads] interstitial loaded");
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
        }
    }
}
