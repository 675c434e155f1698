/*
 * Root of the SDK config. It has one field per feature section, each typed by a serializable model
 * class, including the ad config in AdsModel.
 */
using System;

namespace SDK
{
    [Serializable]
    public class SDKDataModel
    {
        public int ID; // 1->3

        public AdsModel AdsModel;
        public RemoveAdsModel RemoveAds;
        public RateAlertModel RateAlert;
        public FeedbackModel Feedback;
        public SocialModel Social;
        public GameCenterModel GameCenter;
        public IAPModel IAP;
        public PushNotiModel PushNoti;
        public DeveloperModel Developer;
        public AppModel App;
        public SuggestModel Suggest;
    }
}
