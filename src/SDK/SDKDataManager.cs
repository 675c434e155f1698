/*
 * Loads the SDK's JSON configuration and keeps it as the model that the rest of the SDK reads.
 * Init picks the Android config name and loads it from bundled resources. If that resource is
 * missing, it falls back to a built-in sample model, which it also tries to write to disk as JSON.
 * Coroutine helpers download a remote config or an image with WWW and pass the result, or null on
 * error, to a callback. A downloaded config is saved only when its ID is higher than the loaded
 * model's ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace SDK
{
    public class SDKDataManager : MonoBehaviour
    {

        /// <summary>
        /// Static and mutable: Init appends the "-android" suffix once, so a later Init reads the
        /// same "DataConfig-android".
        /// </summary>
        public static string NAME_FILE_CONFIG = "DataConfig";
        /// <summary>
        /// Already includes its extension, unlike the config name, and is used unchanged both for
        /// saving and for the existence check.
        /// </summary>
        public static string NAME_FILE_IMAGE_MORE_APP = "MoreApp.png";

        private SDKDataModel model;
        public SDKDataModel Model
        {
            get { return model; }
        }
        public void Init()
        {
            model = null;
            if (!NAME_FILE_CONFIG.EndsWith("-android"))
                NAME_FILE_CONFIG += "-android";
            // LoadFileConfig assigns either the parsed resource or the generated sample to model.
            LoadFileConfig();
        }
        private void DowndloadFileConfig(string url)
        {
            // On a download error the callback receives null, and nothing further happens.
            StartCoroutine(OnDowndloadFileConfig(url, (result) =>
            {
                if (result != null)
                {
                    bool isFlag = true; //checkdata
                    SDKDataModel data =  new SDKDataModel();
                    // A parse that throws leaves isFlag false, so a malformed download is dropped
                    // without touching the model or the disk.
                    try
                    {
                        data = JsonUtility.FromJson<SDKDataModel>(result);
                    }catch(System.Exception)
                    {
                        isFlag = false;
                    }
                    if (isFlag == true)
                    {
                        // Compares against the model already loaded, so Init must have run first.
                        // Example: a remote ID of 2 against a local ID of 1 is written; an equal
                        // or lower ID goes to the local image check instead. The in-memory model
                        // is not replaced; only the raw text is written.
                        if (data.ID > model.ID)
                        {
                            WriteFileConfig(result);
                        }
                        else
                        {
                            OnLoadMoreAppLocal();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Callback shape used by the download coroutines, where null means the request failed.
        /// </summary>
        public delegate void OnDownloadCompleteWithString(string result);

        public delegate void OnDownloadCompleteWithTexture(Texture2D result);

        private void DownloadFileImage(string url)
        {
            StartCoroutine(OnDowndloadFileImage(url, (result) =>
            {
                if(result != null)
                {
                    SaveTextureToFile(result, NAME_FILE_IMAGE_MORE_APP);
                }
            }));
        }

        /// <summary>
        /// Yielding the WWW object suspends the coroutine until the request finishes; a non-empty
        /// error string counts as failure.
        /// </summary>
        IEnumerator OnDowndloadFileConfig(string url, OnDownloadCompleteWithString OnComplete)
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                OnComplete(null);
            }
            else
            {
                OnComplete(www.text);
            }
        }

        IEnumerator OnDowndloadFileImage(string url, OnDownloadCompleteWithTexture OnComplete)
        {
            // Starts at 1x1; LoadImageIntoTexture replaces its size and pixels with those of the
            // downloaded image.
            Texture2D texture = new Texture2D(1, 1);
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                OnComplete(null);
            }
            else
            {
                www.LoadImageIntoTexture(texture);
                OnComplete(texture);
            }
        }


        void LoadFileConfig()
        {
            model = new SDKDataModel();
            // Resources.Load takes a path relative to a Resources folder with no extension, so
            // this matches a text asset named DataConfig-android inside a Files subfolder.
            TextAsset textAsset = Resources.Load("Files/" + NAME_FILE_CONFIG) as TextAsset;
            if(textAsset != null)
            {
                model = JsonUtility.FromJson<SDKDataModel>(textAsset.text);
            }
            else
            {
                // Reached when no such resource exists; the sample also tries to write itself next
                // to the SDK files.
                model = CreateDataExample();
            }
        }

        void WriteFileConfig(string Data)
        {
            // Writes the downloaded text unchanged under streaming assets, named without any
            // extension.
            System.IO.File.WriteAllText(Application.streamingAssetsPath + "/" + NAME_FILE_CONFIG, Data);
        }

        void SaveTextureToFile(Texture2D tex, string fileName)
        {
            // The PNG-encoded bytes go under streaming assets using fileName exactly as given.
            byte[] bytes = tex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.streamingAssetsPath + "/" + fileName, bytes);
        }

        public bool IsExsitFile(string fileName)
        {
            return System.IO.File.Exists(Application.streamingAssetsPath + "/" + fileName);
        }

        /// <summary>
        /// Returns early when there is no model or no saved image, and does nothing else after
        /// these checks.
        /// </summary>
        void OnLoadMoreAppLocal()
        {
            if (model == null) return;
            if (!IsExsitFile(NAME_FILE_IMAGE_MORE_APP))
            {
                return;
            }           
        }

        SDKDataModel CreateDataExample()
        {
            #region ADS
            // The TypeID strings set on these models are the names that AdsManager.GetTypeID
            // matches, and the order arrays below are built from them.
            AdsAdmobModel admobModel = new AdsAdmobModel();
            admobModel.AdmobBannerAdUnitID = "YOUR_ADMOB_BANNER_AD_UNIT_ID"; //REQUIRE
            admobModel.AdmobInterstitialAdUnitID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID"; //REQUIRE
            admobModel.IsOn = 1;
            admobModel.TypeID = "Admob";

            AdsVungleModel vungleModel = new AdsVungleModel();
            vungleModel.IsOn = 1;
            vungleModel.AppID = "YOUR_VUNGLE_APP_ID"; // REQUIRE
            vungleModel.PlacementID = "YOUR_VUNGLE_PLACEMENT_ID"; //REQUIER
            vungleModel.TypeID = "Vungle";

            AdsUnityModel unityModel = new AdsUnityModel();
            unityModel.GameId = "YOUR_UNITY_GAME_ID"; //REQUIRE
            unityModel.ZoneId = "unity.ZoneId";
            unityModel.IsOn = 1;
            unityModel.TypeID = "Unity";

            // Only its TypeID is used, in the interstitial order; this model is not attached to
            // adsModel.
            AdsApplovinModel applovinModel = new AdsApplovinModel();
            applovinModel.TypeID = "Applovin";

            //ORDER
            AdsModel adsModel = new AdsModel();
            adsModel.Vungle = vungleModel;
            adsModel.Admob = admobModel;
            adsModel.Unity = unityModel;
            // AdsManager tries each order from first to last. Its Init reads only the Admob and
            // Unity entries, so "Applovin" and "Vungle" in these lists resolve to no network and
            // are passed over.
            adsModel.OrderBanner = new string[] { admobModel.TypeID };
            adsModel.OrderInterstitial = new string[] { admobModel.TypeID, applovinModel.TypeID };
            adsModel.OrderRewardVideo = new string[] { unityModel.TypeID, vungleModel.TypeID, admobModel.TypeID };
            #endregion


            #region REMOVE_ADS_MODEL
            MessageBoxModel messEn = new MessageBoxModel();
            messEn.Title = "enMessRemoveAds.Title";
            messEn.Message = "enMessRemoveAds.Message";
            messEn.ButtonCancel = "enMessRemoveAds.ButtonCancel";
            messEn.ButtonOk = "enMessRemoveAds.ButtonOk";

            MessageBoxModel messVn = new MessageBoxModel();
            messVn.Title = "vnMessRemoveAds.Title";
            messVn.Message = "vnMessRemoveAds.Message";
            messVn.ButtonCancel = "vnMessRemoveAds.ButtonCancel";
            messVn.ButtonOk = "vnMessRemoveAds.ButtonOk";

            // Assembled from the two message boxes above; the rate alert section below follows the
            // same pattern.
            RemoveAdsModel removeAdsModel = new RemoveAdsModel();
            removeAdsModel.Price = "removeAds.Price";
            removeAdsModel.ProductID = "removeAds.ProductID"; //REQUIRE
            removeAdsModel.NumberToDisplay = 111;
            removeAdsModel.MessageVN = messVn;
            removeAdsModel.MessageEN = messEn;
            removeAdsModel.IsOn = 1;
            #endregion

            #region RATE_ALERT_MODAL
            MessageBoxModel messEn2 = new MessageBoxModel();
            messEn2.Title = "enMessAlertRate.Title";
            messEn2.Message = "enMessAlertRate.Message";
            messEn2.ButtonCancel = "enMessAlertRate.ButtonCancel";
            messEn2.ButtonOk = "enMessAlertRate.ButtonOk";

            MessageBoxModel messVn2 = new MessageBoxModel();
            messVn2.Title = "vnMessAlertRate.Title";
            messVn2.Message = "vnMessAlertRate.Message";
            messVn2.ButtonCancel = "vnMessAlertRate.ButtonCancel";
            messVn2.ButtonOk = "vnMessAlertRate.ButtonOk";

            RateAlertModel rateAlertModel = new RateAlertModel();
            rateAlertModel.NumberToDislay = 111;
            rateAlertModel.IsOn = 1;
            rateAlertModel.MessageEN = messEn2;
            rateAlertModel.MessageVN = messVn2;
            #endregion


            #region EMAIL_FEEDBACK
            EmailFeedbackModel feedbackEmail = new EmailFeedbackModel();
            feedbackEmail.ContactEmail = "emailFeedback.ContactEmail";
            feedbackEmail.TitleEN = "emailFeedback.TitleEN";
            feedbackEmail.TitleVN = "emailFeedback.TitleVN";
            feedbackEmail.BodyEN = "emailFeedback.BodyEN ";
            feedbackEmail.BodyVN = "emailFeedback.BodyVN";
            FeedbackModel feedbackModel = new FeedbackModel();
            feedbackModel.Url = "google.com";
            feedbackModel.Email = feedbackEmail;
            #endregion

            #region SOCIAL
            SocialModel socialModel = new SocialModel();
            socialModel.ContentShareEN = "social.ContentShareEN";
            socialModel.ContentShareVN = "social.ContentShareVN";
            socialModel.FanpageURL = "social.FanpageURL";


            PushNotiModel pushNotiModel = new PushNotiModel();
            pushNotiModel.IsOn = 1;
            pushNotiModel.Content = "pushNoti.Content";
            pushNotiModel.DayTime = 1;
            pushNotiModel.Title = "pushNoti.Title";
            pushNotiModel.NumberIconBadge = 0;


            DeveloperModel developerModel = new DeveloperModel();
            developerModel.AppURL = "developer.AppURL";
            developerModel.DeveloperURL = "developer.DeveloperURL";
            #endregion

            GameCenterModel gameCenter = new GameCenterModel();
            gameCenter.LeaderboardID = "center.LeaderboardID"; //REQUIRE
            gameCenter.AchievementID = "center.AchievementID"; //REQUIRE


            AppModel appModel = new AppModel();
            appModel.ConfigURL = "model.ConfigURL";
            appModel.NameGame = "model.NameGame";
            appModel.IsDownload = 1;
            appModel.IsClearData = 0;
            appModel.IsClearRate = 0;
            appModel.Version = "20";
            appModel.IsEN = 1;

            SuggestAppModel suggestAppModel = new SuggestAppModel();
            suggestAppModel.ID = "google.com";
            suggestAppModel.AppURL = "google.com";
            suggestAppModel.NameGame = "ABC";
            suggestAppModel.NameImage = "xyz";

            SuggestModel suggest = new SuggestModel();
            suggest.IsOn = 1;
            suggest.Apps = new SuggestAppModel[] { suggestAppModel };

            SDKDataModel model = new SDKDataModel();
            // With this sample loaded, a downloaded config is saved only if its ID is 2 or more.
            model.ID = 1;
            model.RemoveAds = removeAdsModel;
            model.RateAlert = rateAlertModel;
            model.Feedback = feedbackModel;
            model.Social = socialModel;
            model.PushNoti = pushNotiModel;
            model.Developer = developerModel;
            model.AdsModel = adsModel;
            model.GameCenter = gameCenter;
            model.App = appModel;
            model.Suggest = suggest;
            // Serialised with JsonUtility, the same serializer that LoadFileConfig parses with.
            string strData = JsonUtility.ToJson(model);
            // Written beside the bundled resources folder, so the next load can find it as a
            // resource. Where that folder can't be written, as in a device's read-only package,
            // the sample is still used.
            try
            {
                // GetConfigDataPath ends in a slash, so the name is appended directly; no
                // extension is added, and any write failure is swallowed.
                System.IO.File.WriteAllText(GetConfigDataPath() + NAME_FILE_CONFIG, strData);
            }
            catch (System.Exception)
            {
            }
            return model;
        }

        public string GetDataPath()
        {
            // The trailing slash lets callers append a file name directly.
            return Application.dataPath + "/InHouseSDK/";
        }

        public string GetConfigDataPath()
        {
            // The same root as GetDataPath plus Files/, again ending in a slash, as
            // CreateDataExample relies on.
            return Application.dataPath + "/InHouseSDK/Files/";
        }
    }
}
