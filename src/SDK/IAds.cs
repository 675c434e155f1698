/*
 * Abstract MonoBehaviour that every ad network wrapper extends, with eight methods for init, show
 * and readiness. Wrappers read their config section in Init, so Init has to run before the show or
 * readiness methods are useful.
 */
using UnityEngine;

namespace SDK
{
    public abstract class IAds : MonoBehaviour
    {
        /// <summary>
        /// None is the default value, so ID reads None until a wrapper's Init assigns its own.
        /// </summary>
        public enum TypeID
        {
            None,
            Admob,
            Applovin,
            Chartboot,
            Unity,
            Vungle,
        }

        public TypeID ID;


        public abstract void Init();
        public abstract void ShowBanner();
        public abstract void HideBanner();
        public abstract void ShowInterstitial();
        public abstract void ShowRewardVideo();
        public abstract bool IsLoadedBanner();
        public abstract bool IsLoadedInterstitial();
        public abstract bool IsLoadedRewardVideo();
    }
}
