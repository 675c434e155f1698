/*
 * Chooses and runs ad networks for banners, interstitials and rewarded video. Init copies the ads
 * section of the SDKManager config, attaches and initialises the AdMob and Unity components whose
 * IsOn is 1, then shows a banner. Each Show call walks that format's order list of network names.
 * It maps each name to a component through GetTypeID and GetAds, and uses the first one that
 * reports the format as loaded. The chosen network is kept in a field, so HideBanner can later
 * reach the banner that was actually shown.
 */
using UnityEngine;
namespace SDK
{
    public class AdsManager : SDKSingleton<AdsManager>
    {

        /// <summary>
        /// Stays null when the config has no ads section, and then every Show call returns at once.
        /// </summary>
        private AdsModel data;
        public AdsModel Data
        {
            get { return data; }
        }
        private AdsAdMob admob;
        public AdsAdMob Admob
        {
            get { return admob; }
        }
        private AdsUnity unityAds;
        public AdsUnity UnityAds
        {
            get { return unityAds; }
        }

        // Current Ads Selected
        private IAds myBanner;
        private IAds myInterstitial;
        private IAds myRewarded;



        /// <summary>
        /// Starts with no networks and no selections; only Init fills in the network components.
        /// </summary>
        private void Awake()
        {
            admob = null;
            unityAds = null;
            myBanner = null;
            myInterstitial = null;
            myRewarded = null;
        }

        public override void Init()
        {
            base.Init();
            if (SDKManager.Instance.Data.Model.AdsModel == null)
            {
                return;
            }
            data = SDKManager.Instance.Data.Model.AdsModel;
            if(data.Admob != null && data.Admob.IsOn == 1)
            {
                // Reuses a component already on the object, so a second Init doesn't add a
                // duplicate.
                if (!GetComponent<AdsAdMob>())
                {
                    gameObject.AddComponent<AdsAdMob>();
                }
                admob = GetComponent<AdsAdMob>();
                admob.Init();
            }
            if (data.Unity != null && data.Unity.IsOn == 1)
            {
                if (!GetComponent<AdsUnity>())
                {
                    gameObject.AddComponent<AdsUnity>();
                }
                unityAds = GetComponent<AdsUnity>();
                unityAds.Init();
            }
            // Reached only when an ads section exists; ShowBanner still skips the banner when ads
            // are removed.
            ShowBanner();
        }
        public void ShowBanner()
        {
            if (CDataManager.Instance.IsRemovedAds()) return;
            if (data == null) return;
            // Overwritten on every call, even with null when no listed network has a banner
            // loaded, so a later HideBanner then does nothing.
            myBanner = GetAdsBanner(data.OrderBanner);
            if(myBanner != null)
            {
                myBanner.ShowBanner();
            }
        }
        public void ShowInterstitial()
        {
            if (CDataManager.Instance.IsRemovedAds()) return;
            if (data == null) return;
            myInterstitial = GetAdsInterstitial(data.OrderInterstitial);
            if (myInterstitial != null)
            {
                myInterstitial.ShowInterstitial();
            }
        }
        /// <summary>
        /// Unlike banners and interstitials, rewarded video is not blocked by IsRemovedAds.
        /// </summary>
        public void ShowRewardVideo()
        {
            if (data == null) return;
            myRewarded = GetAdsRewardVideo(data.OrderRewardVideo);
            if (myRewarded != null)
            {
                myRewarded.ShowRewardVideo();
            }
        }
        /// <summary>
        /// Only Admob and Unity resolve to a component, and only if Init enabled them. Every other
        /// id gives null, so the Get*ByArray loops move on to the next name.
        /// </summary>
        public IAds GetAds(IAds.TypeID id)
        {
            switch (id)
            {
                case IAds.TypeID.Admob:
                    return admob;
                case IAds.TypeID.Applovin:
                    break;
                case IAds.TypeID.Chartboot:
                    break;
                case IAds.TypeID.Unity:
                    return unityAds;
                case IAds.TypeID.Vungle:
                    break;
                case IAds.TypeID.None:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive comparison; any other string, including null, gives None.
        /// </summary>
        public IAds.TypeID GetTypeID(string value)
        {
            if (value == "Admob")
                return IAds.TypeID.Admob;
            if (value == "Applovin") //Nội suy typeId từ String
                return IAds.TypeID.Applovin;
            if (value == "Chastboot")
                return IAds.TypeID.Chartboot;
            if (value == "Unity")
                return IAds.TypeID.Unity;
            if (value == "Vungle")
                return IAds.TypeID.Vungle;
            return IAds.TypeID.None;
        }

        public IAds GetAdsByName(string name)
        {
            IAds.TypeID typeId = GetTypeID(name);
            return GetAds(typeId);
        }
        /// <summary>
        /// Returns the first name that maps to a component, without checking whether any ad has
        /// loaded.
        /// </summary>
        public IAds GetAdsByArray(string[] arr)
        {
            IAds ads = null;
            foreach (string str in arr)
            {
                ads = GetAdsByName(str);
                if (ads != null) return ads;
            }
            return null;
        }
        public IAds GetAdsBanner(string[] arr)
        {
            IAds ads = null;
            foreach (string str in arr)
            {
                ads = GetAdsByName(str);
                if (ads != null && ads.IsLoadedBanner()) return ads;
            }
            return null;
        }
        public IAds GetAdsInterstitial(string[] arr)
        {
            IAds ads = null;
            foreach (string str in arr)
            {
                ads = GetAdsByName(str);
                if (ads != null && ads.IsLoadedInterstitial()) return ads;
            }
            return null;
        }
        /// <summary>
        /// Example: for the order {"Unity","Vungle","Admob"} with Unity not loaded, it skips Unity,
        /// gets null for Vungle, then returns AdMob if its rewarded video is loaded, else null. An
        /// empty array returns null.
        /// </summary>
        public IAds GetAdsRewardVideo(string[] arr)
        {
            IAds ads = null;
            foreach (string str in arr)
            {
                ads = GetAdsByName(str);
                if (ads != null && ads.IsLoadedRewardVideo()) return ads;
            }
            return null;
        }

        /// <summary>
        /// Hides only the network chosen by the last ShowBanner, not every network.
        /// </summary>
        public void HideBanner()
        {
            if (myBanner == null) return;
            myBanner.HideBanner();
        }
    }
}
