/*
 * Checks the shop and win rules against the game started in this process, reading the saved prefs
 * and the lines the ads print with an [ads] prefix, captured through InProcessGame.Printed. A
 * purchase runs a real UnityPurchasing initialisation with StoreCatcher as listener, then hands
 * the product to SDKManager's Iap. Saved dates go into prefs as DateTime.ToBinary text, built by
 * Ago. Tests that change PlayerPrefs or going online put them back in finally, since those outlast
 * a test and would change the ones after it.
 */
using System;
using SDK;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The rules the shop and the win rest on, in the game started in this process: completed purchases and rewards, the
/// video allowance, the shop's countdowns, the ad networks' order and the remove-ads check, the win's chances.
/// </summary>
public class SdkRulesTests
{
    /// <summary>
    /// Keeps the controller that UnityPurchasing hands back so a product can be looked up by id;
    /// CompletePurchase reads it right after Initialize, so it relies on initialisation finishing
    /// within that call.
    /// </summary>
    sealed class StoreCatcher : IStoreListener
    {
        public IStoreController Controller;
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) { Controller = controller; }
        public void OnInitializeFailed(InitializationFailureReason error) { }
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { return PurchaseProcessingResult.Complete; }
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) { }
    }

    /// <summary>Completes a purchase of this product, as the store would once it is paid: the only way one completes.</summary>
    static void CompletePurchase(string id)
    {
        var catcher = new StoreCatcher();
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Registered as non-consumable only when the id is the model's NonConsumableID; every
        // other id, unknown.product included, is consumable.
        builder.AddProduct(id, id == SDKManager.Instance.Model.IAP.NonConsumableID ? ProductType.NonConsumable : ProductType.Consumable);
        UnityPurchasing.Initialize(catcher, builder);
        SDKManager.Instance.Iap.ProcessPurchase(new PurchaseEventArgs(catcher.Controller.products.WithID(id)));
    }

    static void Open(string scene)
    {
        // MainScene is reached by building a board on it; any other scene is loaded by name and
        // given one frame to start.
        if (scene == "MainScene") InProcessGame.Board("equation:6+4=4:move,1");
        else
        {
            InProcessGame.Start();
            EngineHost.LoadScene(scene);
            EngineHost.Step();
        }
    }

    static ShopBuy OpenMenuShop()
    {
        Open("MenuScene");
        var shop = GameObject.Find("MENU_CONTAINER").GetComponent<SceneMenu>().pShop.GetComponent<ShopBuy>();
        shop.Show();
        return shop;
    }

    /// <summary>Has AdMob load an interstitial if the last one was shown (its own reload path).</summary>
    static void LoadInterstitial()
    {
        if (!AdsManager.Instance.Admob.IsLoadedInterstitial()) AdsManager.Instance.Admob.ShowInterstitial();
    }

    static string Ago(double minutes)
    {
        // The half second added keeps the elapsed time just under the whole minutes, so 30 minutes
        // ago against a two-hour window still shows 01:30:00 and not 01:29:59 once the shop reads
        // it.
        return DateTime.Now.AddMinutes(-minutes).AddSeconds(0.5).ToBinary().ToString();
    }

    /// <summary>
    /// Reading the rows: the small and big packs give 4 and 20 hints, a video or share reward gives
    /// 2, and donate, other and an unknown product give none, in both scenes. Rewards arrive as a
    /// success broadcast, products as completed purchases.
    /// </summary>
    [Theory]
    [InlineData("MenuScene", "hints.small", 4)]
    [InlineData("MenuScene", "hints.big", 20)]
    [InlineData("MenuScene", "donate", 0)]
    [InlineData("MenuScene", "video", 2)]
    [InlineData("MenuScene", "share", 2)]
    [InlineData("MainScene", "hints.small", 4)]
    [InlineData("MainScene", "hints.big", 20)]
    [InlineData("MainScene", "unknown.product", 0)]
    [InlineData("MainScene", "video", 2)]
    [InlineData("MainScene", "share", 2)]
    [InlineData("MainScene", "other", 0)]
    public void CompletedPurchasesAndRewardsGiveTheirHints(string scene, string id, int hints)
    {
        Open(scene);
        int before = CGameManager.Instance.CurHint;

        if (id == "video" || id == "share" || id == "other") CEventDispatcher.Instance.BroadcastSuccessDone(id);
        else CompletePurchase(id);
        // Ten seconds of engine time leave room for anything the reward schedules before the count
        // is read.
        EngineHost.Wait(10);

        Assert.Equal(before + hints, CGameManager.Instance.CurHint);
    }

    [Fact]
    public void AHintRewardOfNoneLeavesInputOn()
    {
        Open("MainScene");
        var container = GameObject.Find("CONTAINER_CONTROLLER").GetComponent<ContainerController>();
        EngineHost.Wait(3);

        // A reward of 0 hints must still leave the event system, and so UI input, enabled.
        container.GetRewardHint(0);
        EngineHost.Wait(3);

        Assert.True(container.myEventSystem.enabled);
    }

    [Fact]
    public void AnInterstitialThatFailsToLoadOfflineIsTriedAgain()
    {
        InProcessGame.Start();
        LoadInterstitial();
        AdsManager.Instance.ShowInterstitial();
        // Offline for 21 seconds, the reload fails; Online is set back in finally so no later test
        // runs offline. The next 20 online seconds must bring a loaded interstitial, which shows
        // the load is tried again on its own.
        EngineHost.Online = false;
        try { EngineHost.Wait(21); }
        finally { EngineHost.Online = true; }
        Assert.False(AdsManager.Instance.Admob.IsLoadedInterstitial());

        EngineHost.Wait(20);

        Assert.True(AdsManager.Instance.Admob.IsLoadedInterstitial());
    }

    [Fact]
    public void DestroyingACopyOfASingletonKeepsItsInstance()
    {
        InProcessGame.Start();
        // A second AdsManager and CEventDispatcher are created and destroyed at once; the Instance
        // already set must survive it.
        UnityEngine.Object.DestroyImmediate(new GameObject().AddComponent<AdsManager>().gameObject);
        UnityEngine.Object.DestroyImmediate(new GameObject().AddComponent<CEventDispatcher>().gameObject);

        Assert.NotNull(SDKSingleton<AdsManager>.Instance);
        Assert.NotNull(CSingleton<CEventDispatcher>.Instance);
    }

    [Fact]
    public void ConfigReadsTheBundledFileOnEveryInitAndTheSampleWhenItIsMissing()
    {
        InProcessGame.Start();
        var data = SDKManager.Instance.Data;
        try
        {
            // Init is called again to show the file is read on every call: the bundled DataConfig
            // gives an interstitial frequency of 30, and under the name Missing the sample's
            // placeholder unit id comes back instead.
            data.Init();
            Assert.Equal(30, data.Model.AdsModel.DisplayFrequencyOfInterstitial);

            SDKDataManager.NAME_FILE_CONFIG = "Missing";
            data.Init();
            Assert.Equal("YOUR_ADMOB_BANNER_AD_UNIT_ID", data.Model.AdsModel.Admob.AdmobBannerAdUnitID);
        }
        finally
        {
            // Puts the name back and reads it again so later tests see the bundled values.
            SDKDataManager.NAME_FILE_CONFIG = "DataConfig";
            data.Init();
        }
    }

    [Fact]
    public void NoAdsPurchaseIsSavedAndHidesBothAdButtonsAndTheBanner()
    {
        var shop = OpenMenuShop();
        // The banner is shown first so the purchase has one to hide.
        AdsManager.Instance.ShowBanner();
        try
        {
            string printed = InProcessGame.Printed(() => CompletePurchase("remove.ads"));

            // Completing remove.ads must save REMOVE_APP as 1, hide both the no-ads and restore
            // buttons and print the banner being hidden; finally sets the pref back to 0 so later
            // tests get ads.
            Assert.Equal(1, PlayerPrefs.GetInt("REMOVE_APP"));
            Assert.False(shop.btnNoAds.gameObject.activeSelf);
            Assert.False(shop.btnRestoreAds.gameObject.activeSelf);
            Assert.Contains("[ads] banner hidden", printed);
        }
        finally { PlayerPrefs.SetInt("REMOVE_APP", 0); }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RemovedAdsKeepBannersAndInterstitialsOff(bool removed)
    {
        InProcessGame.Start();
        LoadInterstitial();
        // Set after the interstitial is loaded, so the pref alone decides: with 1 neither ad
        // prints as shown, with 0 both do.
        PlayerPrefs.SetInt("REMOVE_APP", removed ? 1 : 0);
        try
        {
            string printed = InProcessGame.Printed(() =>
            {
                AdsManager.Instance.ShowBanner();
                AdsManager.Instance.ShowInterstitial();
            });

            Assert.Equal(!removed, printed.Contains("[ads] banner shown"));
            Assert.Equal(!removed, printed.Contains("[ads] interstitial shown"));
        }
        finally { PlayerPrefs.SetInt("REMOVE_APP", 0); }
    }

    [Theory]
    [InlineData(-2.0, 5)]
    [InlineData(-1.9, 0)]
    public void VideoAllowanceRefillsToFiveAfterTwoHours(double hours, int videos)
    {
        InProcessGame.Start();
        // No videos stamped two hours ago refill to five, in both the saved count and the game
        // manager's; stamped 1.9 hours ago they stay at zero. finally resets and rechecks the
        // count for later tests.
        PlayerPrefs.SetInt("NUM_VIDEO", 0);
        PlayerPrefs.SetString("TIME_VIDEO", DateTime.Now.AddHours(hours).ToBinary().ToString());
        try
        {
            CDataManager.Instance.CheckTimeVideo();

            Assert.Equal(videos, CDataManager.Instance.GetNumVideo());
            Assert.Equal(videos, CGameManager.Instance.CurVideo);
        }
        finally { CDataManager.Instance.ResetNumVideo(); CDataManager.Instance.CheckTimeVideo(); }
    }

    /// <summary>
    /// An empty TIME_SHARE or one 121 minutes old shows the share icon and a usable button; one 30
    /// minutes old hides the icon, shows 01:30:00 left and leaves the button not interactable.
    /// </summary>
    [Theory]
    [InlineData(null, null, true)]
    [InlineData(121.0, null, true)]
    [InlineData(30.0, "01:30:00", false)]
    public void ShopShareCountdownRunsTwoHoursFromTheShare(double? minutesAgo, string countdown, bool interactable)
    {
        InProcessGame.Start();
        PlayerPrefs.SetString("TIME_SHARE", minutesAgo == null ? "" : Ago(minutesAgo.Value));
        try
        {
            var shop = OpenMenuShop();

            Assert.Equal(countdown != null, shop.lblTimeShare.gameObject.activeSelf);
            Assert.Equal(countdown == null, shop.imgShare.gameObject.activeSelf);
            if (countdown != null) Assert.Equal(countdown, shop.lblTimeShare.text);
            Assert.Equal(interactable, shop.btnShare.interactable);
        }
        finally { PlayerPrefs.SetString("TIME_SHARE", ""); }
    }

    /// <summary>
    /// With videos left the count shows and the button works; with none, a stamp 30 minutes old
    /// shows 09:30:00 left, and one 601 minutes old shows 5 again and a usable button.
    /// </summary>
    [Theory]
    [InlineData(3, 0.0, "3", null, true)]
    [InlineData(0, 30.0, "0", "09:30:00", false)]
    [InlineData(0, 601.0, "5", null, true)]
    public void ShopVideoButtonShowsTheCountOrTheCountdown(int videos, double minutesAgo, string count, string countdown, bool interactable)
    {
        InProcessGame.Start();
        PlayerPrefs.SetInt("NUM_VIDEO", videos);
        PlayerPrefs.SetString("TIME_VIDEO", Ago(minutesAgo));
        try
        {
            var shop = OpenMenuShop();

            Assert.Equal(count, shop.lblNumVideo.text);
            Assert.Equal(countdown != null, shop.lblTimeVideo.gameObject.activeSelf);
            Assert.Equal(countdown == null, shop.imgNumVideo.gameObject.activeSelf);
            if (countdown != null) Assert.Equal(countdown, shop.lblTimeVideo.text);
            Assert.Equal(interactable, shop.btnVideo.interactable);
        }
        finally { CDataManager.Instance.ResetNumVideo(); CDataManager.Instance.CheckTimeVideo(); }
    }

    /// <summary>
    /// Names match exactly: Chastboot gives the Chartboot type, while Chartboot and the lower-case
    /// admob give None.
    /// </summary>
    [Theory]
    [InlineData("Admob", IAds.TypeID.Admob)]
    [InlineData("Applovin", IAds.TypeID.Applovin)]
    [InlineData("Chastboot", IAds.TypeID.Chartboot)]
    [InlineData("Chartboot", IAds.TypeID.None)]
    [InlineData("Unity", IAds.TypeID.Unity)]
    [InlineData("Vungle", IAds.TypeID.Vungle)]
    [InlineData("admob", IAds.TypeID.None)]
    public void AdNetworkNamesMapToTheirTypes(string name, IAds.TypeID type)
    {
        InProcessGame.Start();
        Assert.Equal(type, AdsManager.Instance.GetTypeID(name));
    }

    [Fact]
    public void OrderArraysGiveTheFirstNetworkThatIsThereAndReady()
    {
        InProcessGame.Start();
        var ads = AdsManager.Instance;
        LoadInterstitial();

        // The names are tried in order and the first network that exists and is ready is returned:
        // Vungle, Chastboot, Applovin and nothing are passed over and Unity is chosen, and an
        // array with none of them ready gives null.
        Assert.Same(ads.UnityAds, ads.GetAdsByArray(new[] { "Vungle", "Chastboot", "Applovin", "nothing", "Unity", "Admob" }));
        Assert.Null(ads.GetAdsByArray(new[] { "Vungle", "None" }));
        Assert.Same(ads.Admob, ads.GetAdsBanner(ads.Data.OrderBanner));
        Assert.Same(ads.UnityAds, ads.GetAdsRewardVideo(ads.Data.OrderRewardVideo));
        // Admob comes first while it holds a loaded interstitial; once ShowInterstitial has run it
        // is passed over for Unity, and the data's own interstitial order finds none ready. The
        // closing LoadInterstitial leaves Admob loaded again for later tests.
        Assert.Same(ads.Admob, ads.GetAdsInterstitial(new[] { "Vungle", "Admob", "Unity" }));
        ads.ShowInterstitial();
        Assert.Same(ads.UnityAds, ads.GetAdsInterstitial(new[] { "Admob", "Unity" }));
        Assert.Null(ads.GetAdsInterstitial(ads.Data.OrderInterstitial));
        LoadInterstitial();
    }

    /// <summary>
    /// The win's two draws (bonus: under 5 gives 2, under 20 gives 1; ad: under DisplayFrequencyOfInterstitial, 30)
    /// come from these seeds as 1 then 29, 6 then 31, 75 then 31.
    /// </summary>
    [Theory]
    [InlineData(414, 2, true)]
    [InlineData(305, 1, false)]
    [InlineData(46, 0, false)]
    public void WinGivesBonusHintsAndAnInterstitialByChance(int seed, int bonus, bool interstitial)
    {
        InProcessGame.Board("equation:6+4=4:move,1");
        var win = GameObject.Find("CONTAINER_CONTROLLER").GetComponent<ContainerController>().pWin.GetComponent<MainWin>();
        LoadInterstitial();
        int before = CGameManager.Instance.CurHint;

        string printed = InProcessGame.Printed(() =>
        {
            // Seeding just before ShowWin fixes both draws, so a seed and its expected bonus and
            // ad change together.
            UnityEngine.Random.InitState(seed);
            win.ShowWin(null);
            // A second and a half of engine time lets the win finish what it starts while the
            // output is still captured.
            EngineHost.Wait(1.5f);
        });

        // Read back so the rows' ad threshold of 30 is known to hold.
        Assert.Equal(30, AdsManager.Instance.Data.DisplayFrequencyOfInterstitial);
        Assert.Equal(before + bonus, CGameManager.Instance.CurHint);
        Assert.Equal(bonus > 0, win.pHint.activeSelf);
        if (bonus > 0) Assert.Equal(bonus.ToString(), win.lblHint.text);
        // The bonus must also be saved under PLAY_PREF_HINT, not only held in CurHint.
        if (bonus > 0) Assert.Equal(before + bonus, PlayerPrefs.GetInt("PLAY_PREF_HINT"));
        Assert.Equal(interstitial, printed.Contains("[ads] interstitial shown"));
    }
}
