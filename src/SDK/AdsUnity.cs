/*
 * Unity Ads wrapper in which only reward video does anything; the banner and interstitial show
 * methods are empty. Init reads the Unity section from SDKManager's config and initializes
 * Advertisement with its GameId. ShowRewardVideo spends one video from CGameManager's counter,
 * saves the new count through CDataManager, then shows an ad. A Finished result broadcasts "video"
 * through CEventDispatcher.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace SDK
{
    public class AdsUnity : IAds
    {
        AdsUnityModel data;
        public AdsUnityModel Data { get { return data; } }

        /// <summary>
        /// Returns before initializing when the config has no Unity section, so Advertisement is
        /// never initialized from here.
        /// </summary>
        public override void Init()
        {
            ID = IAds.TypeID.Unity;
            data = SDKManager.Instance.Data.Model.AdsModel.Unity;
            if (data == null)
            {
                return;
            }

            OnRequestInit();
        }

        public override void ShowBanner()
        {
        }

        public override void HideBanner()
        {
        }

        public override void ShowInterstitial()
        {
        }

        /// <summary>
        /// When no ad is ready, initialization runs again and nothing is shown for this call.
        /// </summary>
        public override void ShowRewardVideo() {
            if (!IsLoadedRewardVideo()) {
                OnRequestInit();
            }
            else {
                // The counter drops before the result is known, so Skipped and Failed views also
                // spend one; for example, CurVideo 3 becomes 2 and is saved.
                CGameManager.Instance.CurVideo -= 1;
                CDataManager.Instance.SetNumVideo(CGameManager.Instance.CurVideo);

                ShowOptions options = new ShowOptions();
                options.resultCallback = result => {

                    switch (result) {
                        case ShowResult.Finished:
                            Debug.Log(" Unity - ShowRewardVideo Finished");
                            CEventDispatcher.Instance.BroadcastSuccessDone("video");
                            break;
                        case ShowResult.Skipped:
                            Debug.Log(" Unity - ShowRewardVideo Skipped");
                            break;
                        case ShowResult.Failed:
                            Debug.Log(" Unity - ShowRewardVideo Failed");
                            break;
                    }

                    return;
                };
                Advertisement.Show(string.Empty, options);
            }
        }

        /// <summary>
        /// Returns true regardless of state.
        /// </summary>
        public override bool IsLoadedBanner() {
            return true;
        }

        /// <summary>
        /// Interstitial and reward readiness use the same Advertisement.IsReady check, so they
        /// always agree.
        /// </summary>
        public override bool IsLoadedInterstitial() {
            return Advertisement.IsReady();
        }

        public override bool IsLoadedRewardVideo() {
            return Advertisement.IsReady();
        }

        void OnRequestInit() {
            // Test mode is fixed off for every initialization.
            bool test_Mode = false;
            Advertisement.Initialize(data.GameId, test_Mode);
        }
    }
}
