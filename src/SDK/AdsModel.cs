/*
 * Serializable config classes for the ad networks. Each per-network subclass inherits an IsOn flag
 * and a TypeID string from IAdsModel. AdsModel groups one section per network with string arrays
 * that order networks for each ad format, plus an interstitial frequency value.
 */
using System;
using UnityEngine;

namespace SDK
{
    /// <summary>
    /// Abstract base, so every network section carries the same on/off flag and type string.
    /// </summary>
    [Serializable]
    public abstract class IAdsModel
    {
        public int IsOn; // 1 = Yes, 0 = No
        public string TypeID;
    }

    [Serializable]
    public class AdsAdmobModel : IAdsModel
    {
        public string AdmobBannerAdUnitID;
        public string AdmobInterstitialAdUnitID;
        public string AdmobRewardedAdUnitID;
    }

    [Serializable]
    public class AdsVungleModel : IAdsModel
    {
        public string AppID;
        public string PlacementID;
    }

    /// <summary>
    /// Adds no fields; only the inherited flag and type string are read from config.
    /// </summary>
    [Serializable]
    public class AdsChartbootModel : IAdsModel
    {

    }

    [Serializable]
    public class AdsApplovinModel : IAdsModel
    {
        public string SDKKey;
    }

    [Serializable]
    public class AdsUnityModel : IAdsModel
    {
        public string GameId;
        public string ZoneId;
    }

    [Serializable]
    public class AdsModel
    {
        public AdsApplovinModel Applovin;
        public AdsAdmobModel Admob; // Admob
        public AdsUnityModel Unity; // Unity Video
        public AdsChartbootModel Chartboot;
        public AdsVungleModel Vungle;

        /// <summary>
        /// Each array lists network entries as strings, one list per ad format.
        /// </summary>
        public string[] OrderBanner;
        public string[] OrderInterstitial;
        public string[] OrderRewardVideo;

        public int DisplayFrequencyOfInterstitial; // Số lần load game thứ mấy để hiển thị Interstitial
    }
}
