/*
 * Wraps the Google Mobile Ads SDK behind the IAds contract. Init takes the AdMob section from
 * SDKManager's loaded config and then creates one banner and one interstitial. Both are kept in
 * fields that the show and readiness methods read. After an interstitial is shown, or when one
 * fails to load, a fresh interstitial request is scheduled 20 seconds later through a coroutine.
 * Most event handlers only log; the interstitial load-failure handler also schedules a retry.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace SDK
{
    /// <summary>
    /// AdMob network wrapper; banners and interstitials load and show here, and reward video is
    /// never ready.
    /// </summary>
    public class AdsAdMob : IAds
    {
        /// <summary>
        /// AdMob config section assigned in Init; it stays null before that, which makes
        /// RequestInterstitial return without creating anything.
        /// </summary>
        AdsAdmobModel data;
        public AdsAdmobModel Data { get { return data; } }

        BannerView bannerView;
        public BannerView BannerView { get { return bannerView; } }

        InterstitialAd interstitial;
        public InterstitialAd Interstitial { get { return interstitial; } }

        /// <summary>
        /// Handle of the latest delayed re-request; ShowInterstitial stops it before starting a new
        /// one, so repeated shows keep only one pending timer.
        /// </summary>
        Coroutine interCoroutine = null;

        /// <summary>
        /// Unity runs this when the component is created; it clears every field so readiness checks
        /// report nothing loaded until Init runs.
        /// </summary>
        void Awake()
        {
            data = null;
            bannerView = null;
            interstitial = null;
        }

        public override void ShowBanner() {
            if (bannerView != null) {
                bannerView.Show();
            }
        }

        public override void HideBanner() {
            if (bannerView != null) {
                bannerView.Hide();
            }
        }

        /// <summary>
        /// After a show, the next interstitial is requested only after a delay. When nothing is
        /// loaded, a request starts at once, so a later call may find one ready.
        /// </summary>
        public override void ShowInterstitial() {
            if (interstitial.IsLoaded()) {
                interstitial.Show();

                if (interCoroutine != null) {
                    StopCoroutine(interCoroutine);
                }

                // Example: a show at t=0 schedules a new request for t=20s; another show at t=5s
                // cancels that timer and moves the request to t=25s.
                interCoroutine = StartCoroutine(DelayToHandle(20, () => {
                    RequestInterstitial();
                }));
            }
            else {
                RequestInterstitial();
            }
        }

        public override void ShowRewardVideo() {
        }

        /// <summary>
        /// Returns true even while the banner is still loading or after its load failed, because
        /// only the object's existence is checked.
        /// </summary>
        public override bool IsLoadedBanner() {
            // Ready once Init has created the banner.
            return bannerView != null;
        }

        /// <summary>
        /// The null check covers calls made before Init has created the interstitial.
        /// </summary>
        public override bool IsLoadedInterstitial() {
            if (interstitial != null && interstitial.IsLoaded()) {
                return true;
            }

            return false;
        }

        public override bool IsLoadedRewardVideo() {
            return false;
        }

        /// <summary>
        /// ID and data must be set before the two requests, since RequestInterstitial does nothing
        /// while data is null; SDKManager must already hold its loaded model.
        /// </summary>
        public override void Init()
        {
            ID = IAds.TypeID.Admob;
            data = SDKManager.Instance.Data.Model.AdsModel.Admob;
            RequestBanner();
            RequestInterstitial();
        }

        void RequestBanner()
        {
            // A SmartBanner fits its width to the screen and is anchored to the bottom edge.
            bannerView = new BannerView(data.AdmobBannerAdUnitID, AdSize.SmartBanner, AdPosition.Bottom);
            // Register for ad events.
            bannerView.OnAdLoaded += HandleAdLoaded;
            bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            bannerView.OnAdOpening += HandleAdOpened;
            bannerView.OnAdClosed += HandleAdClosed;
            bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
            // Load a banner ad.
            bannerView.LoadAd(createAdRequest());
        }

        /// <summary>
        /// Each call replaces the interstitial field with a new object and its own handlers, so
        /// earlier objects are no longer reachable through the property.
        /// </summary>
        void RequestInterstitial() {
            if (data == null) {
                return;
            }

            // Initialize an InterstitialAd.
            interstitial = new InterstitialAd(data.AdmobInterstitialAdUnitID);
            // Register for ad events.
            interstitial.OnAdLoaded += HandleInterstitialLoaded;
            interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            interstitial.OnAdOpening += HandleInterstitialOpened;
            interstitial.OnAdClosed += HandleInterstitialClosed;
            interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
            // Load an interstitial ad.
            interstitial.LoadAd(createAdRequest());
        }

        /// <summary>
        /// Builds a plain request with no targeting or test-device settings; banner and
        /// interstitial loads both use it.
        /// </summary>
        AdRequest createAdRequest() {
            return new AdRequest.Builder().Build();
        }

        /// <summary>
        /// Waits dt seconds of scaled game time, then invokes the callback; the coroutine runs on
        /// this component and stops if its GameObject is disabled or destroyed.
        /// </summary>
        private IEnumerator DelayToHandle(float dt, Action OnComplete)
        {
            yield return new WaitForSeconds(dt);
            OnComplete();
        }

        /// <summary>
        /// The banner handlers only log through MonoBehaviour.print and change no state, so a
        /// failed banner load does not affect IsLoadedBanner.
        /// </summary>
        public void HandleAdLoaded(object sender, EventArgs args)
        {
            print("HandleAdLoaded event received.");
        }

        public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            print("HandleFailedToReceiveAd event received with message: " + args.Message);
        }

        public void HandleAdOpened(object sender, EventArgs args)
        {
            print("HandleAdOpened event received");
        }

        void HandleAdClosing(object sender, EventArgs args)
        {
            print("HandleAdClosing event received");
        }

        public void HandleAdClosed(object sender, EventArgs args)
        {
            print("HandleAdClosed event received");
        }

        public void HandleAdLeftApplication(object sender, EventArgs args)
        {
            print("HandleAdLeftApplication event received");
        }

        public void HandleInterstitialLoaded(object sender, EventArgs args) {
            print("HandleInterstitialLoaded event received.");
        }

        /// <summary>
        /// Each failed load schedules another RequestInterstitial, and that request can fail again,
        /// so retries repeat every 20 seconds until a load succeeds.
        /// </summary>
        public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
            print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
            // Tries again 20 seconds later, since the manager skips a network with nothing loaded.
            interCoroutine = StartCoroutine(DelayToHandle(20, () => {
                RequestInterstitial();
            }));
        }

        public void HandleInterstitialOpened(object sender, EventArgs args) {
            print("HandleInterstitialOpened event received");
        }

        void HandleInterstitialClosing(object sender, EventArgs args) {
            print("HandleInterstitialClosing event received");
        }

        public void HandleInterstitialClosed(object sender, EventArgs args) {
            print("HandleInterstitialClosed event received");
        }

        public void HandleInterstitialLeftApplication(object sender, EventArgs args) {
            print("HandleInterstitialLeftApplication event received");
        }
    }
}
