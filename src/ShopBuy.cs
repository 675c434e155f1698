/*
 * Drives a hint shop panel. Each network button plays a click sound and asks the native layer for
 * an internet check, and only on success starts a purchase, a reward video or a share. Results
 * return through the dispatcher's OnSuccessDone event, which OnEnable subscribes to and OnDisable
 * drops. Share and video cooldowns are stored as start times in the data manager. SetStateShare
 * and SetStateVideo turn those times into a remaining TimeSpan, and Update counts it down once per
 * second until the button reopens.
 */
using DG.Tweening;
using SDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopBuy : MonoBehaviour
{
    public Button btnBuy;
    public Button btnBuyBig;
    public Button btnNoAds;
    public Button btnRestoreAds;
    public Button btnPlay;
    public Button btnVideo;
    public Button btnShare;
    public GameObject pContain;
    public Text lblNumHint;
    public Text lblSmallIAP;
    public Text lblBigIAP;
    public Text lblVideo;
    public Text lblShare;
    public Text lblNumVideo;
    public Text lblTimeShare;
    public Text lblTimeVideo;
    public Image imgGetHint;
    public Image imgShare;
    public Image imgVideo;
    public Image imgNumVideo;

    /// <summary>
    /// Share cooldown state: the flag tells Update to count down, cacheTimeShare holds the time
    /// left, and counterShare collects frame time until a whole second has passed.
    /// </summary>
    bool IsCounterShare = false;
    TimeSpan cacheTimeShare;
    float counterShare = 0;

    /// <summary>
    /// The same three pieces for the reward-video cooldown.
    /// </summary>
    bool IsCounterVideo = false;
    TimeSpan cacheTimeVideo;
    float counterVideo = 0;

    /// <summary>
    /// Guards against a second tap while an internet check is still pending.
    /// </summary>
    bool inCheck = false;

    private void Awake()
    {
        // Listeners are added in Awake, which runs once, so enabling and disabling the panel does
        // not stack duplicate handlers.
        btnBuy.onClick.AddListener(() => OnButtonBuy());
        btnBuyBig.onClick.AddListener(() => OnButtonBuyBig());
        btnNoAds.onClick.AddListener(() => OnButtonNoAds());
        btnRestoreAds.onClick.AddListener(() => OnButtonRestoreAds());
        btnPlay.onClick.AddListener(() => OnButtonPlay());
        btnVideo.onClick.AddListener(() => OnButtonVideo());
        btnShare.onClick.AddListener(() => OnButtonShare());

        // These amounts are only label text; the numbers are not read anywhere else in this class.
        lblSmallIAP.text = "Free " + 4.ToString() + " hints";
        lblBigIAP.text = "Free " + 20.ToString() + " hints";
        lblShare.text = "Free " + 2.ToString() + " hints";
        lblVideo.text = "Free " + 2.ToString() + " hints";

        SetHintText();
    }

	void Update()
    {
        if (IsCounterShare)
        {
            // Once the summed frame time reaches one second, one second comes off the remaining
            // time. The leftover fraction is dropped when the counter is reset to 0, so each tick
            // can take slightly longer than a second.
            counterShare += Time.deltaTime;
            if (counterShare >= 1)
            {
                counterShare = 0;
                cacheTimeShare = cacheTimeShare - new TimeSpan(0, 0, 0, 1);
                lblTimeShare.text = ConvertTime(cacheTimeShare);
            }
            // The countdown stops at one second left. The label is hidden in the same frame its
            // text becomes 00:00:01, so 00:00:00 is never shown.
            if (cacheTimeShare <= new TimeSpan(0, 0, 0, 1))
            {
                IsCounterShare = false;
                lblTimeShare.gameObject.SetActive(false);
                imgShare.gameObject.SetActive(true);
                btnShare.interactable = true;
            }
        }
        if (IsCounterVideo)
        {
            counterVideo += Time.deltaTime;
            if (counterVideo >= 1)
            {
                counterVideo = 0;
                cacheTimeVideo = cacheTimeVideo - new TimeSpan(0, 0, 0, 1);
                lblTimeVideo.text = ConvertTime(cacheTimeVideo);
                btnVideo.interactable = false;
            }
            // When the video cooldown ends, the stored video count is reset in the data manager
            // and copied to the game manager before the label shows it.
            if (cacheTimeVideo <= new TimeSpan(0, 0, 0, 1))
            {
                IsCounterVideo = false;
                lblTimeVideo.gameObject.SetActive(false);
                imgVideo.gameObject.SetActive(true);
                btnVideo.interactable = true;

                imgNumVideo.gameObject.SetActive(true);
                CSingleton<CDataManager>.Instance.ResetNumVideo();
                CSingleton<CGameManager>.Instance.CurVideo = CSingleton<CDataManager>.Instance.GetNumVideo();
                lblNumVideo.text = CSingleton<CGameManager>.Instance.CurVideo.ToString();
            }
        }
    }

    #region CALLBACK EVENT

    /// <summary>
    /// Subscription happens only if the dispatcher already exists; if it appears later, this panel
    /// gets no results until it is enabled again. Update does not run while the panel is disabled,
    /// so both states are rebuilt from the stored times on each enable.
    /// </summary>
    private void OnEnable()
    {
        if (CSingleton<CEventDispatcher>.HasInstance)
        {
            CEventDispatcher.OnSuccessDone += OnSuccessIAP;
        }

        SetStateShare();
        SetStateVideo();
    }

    private void OnDisable()
    {
        // Removing the handler keeps the dispatcher's event from calling into a disabled or
        // destroyed panel.
        if (CSingleton<CEventDispatcher>.HasInstance)
        {
            CEventDispatcher.OnSuccessDone -= OnSuccessIAP;
        }
    }

    #endregion

    #region BUTTON EVENT HANDLER

    /// <summary>
    /// Closing only deactivates the panel; the counts and times live in the singletons, and
    /// OnEnable rebuilds the panel from them.
    /// </summary>
    void OnButtonPlay()
    {
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// One inCheck flag is shared by all six network buttons, so any tap is ignored while any check
    /// is pending. The flag is cleared only inside the callback.
    /// </summary>
    void OnButtonVideo()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        // The check reports true or false through the callback. On true the action runs, and on
        // false a message is shown instead.
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                // The video result is not handled here; OnSuccessIAP reacts when a "video" id
                // arrives on the success event.
                SDKSingleton<AdsManager>.Instance.ShowRewardVideo();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }

    void OnButtonShare()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                // The share time is stored before SetStateShare, so the button locks and the
                // two-hour countdown starts before ShareWithUrl is called.
                CSingleton<CDataManager>.Instance.SetTimeShare();
                SetStateShare();

                // The hint reward is sent one second later through the same success event used for
                // purchases, with the id "share". The wait runs on the event dispatcher, so closing
                // the shop before then doesn't lose the reward.
                CSingleton<CEventDispatcher>.Instance.StartCoroutine(DelayToHandle(1.0f, () =>
                {
                    // add more hint
                    CSingleton<CEventDispatcher>.Instance.BroadcastSuccessDone("share");
                }));

                SDKSingleton<SDKManager>.Instance.Native.ShareWithUrl();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }
    void OnButtonBuy()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                // The purchase outcome is not handled here; it comes back as an id on the success
                // event.
                SDKSingleton<SDKManager>.Instance.Iap.BuyPackageSmallHint();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }
    void OnButtonBuyBig()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                SDKSingleton<SDKManager>.Instance.Iap.BuyPackageBigHint();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }
    void OnButtonNoAds()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                SDKSingleton<SDKManager>.Instance.Iap.BuyRemoveAds();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }

    void OnButtonRestoreAds()
    {
        if (inCheck)
            return;

        inCheck = true;

        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKSingleton<SDKManager>.Instance.Native.OnCheckInternetConnection((obj) => {
            if (obj)
            {
                SDKSingleton<SDKManager>.Instance.Iap.BuyRemoveAds();
            }
            else
            {
                SDKSingleton<SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }

    #endregion

    #region FUNCTION AREA

    void AnimationShow()
    {
        // CONTAINER_CONTROLLER is looked up first and MENU_CONTAINER second, to reach the
        // EventSystem held by whichever component is found.
        var obj = GameObject.Find("CONTAINER_CONTROLLER");
        UnityEngine.EventSystems.EventSystem curEvent = null;

        if (obj == null)
        {
            obj = GameObject.Find("MENU_CONTAINER");
        }

        if (obj != null)
        {
            if (obj.GetComponent<ContainerController>())
            {
                curEvent = obj.GetComponent<ContainerController>().myEventSystem;

            }
            else if (obj.GetComponent<SceneMenu>())
            {
                curEvent = obj.GetComponent<SceneMenu>().myEventSystem;
            }
        }

        // The EventSystem stays off during the 0.5 second scale from 0.9 to 1, which blocks taps;
        // OnComplete turns it back on. If nothing is found, the animation still runs and input
        // stays live.
        if (curEvent != null)
        {
            curEvent.enabled = false;
        }

        pContain.transform.localScale = Vector3.one * 0.9f;
        pContain.transform.DOScale(Vector3.one, 0.5f).OnComplete(()=>
        {
            if (curEvent != null)
            {
                curEvent.enabled = true;
            }
        });
    }

    #endregion

    #region FUNCTION AREA

    public void Show()
    {
        // The ad-removal buttons are hidden before activation, so once ads are removed they never
        // show.
        if (CSingleton<CDataManager>.Instance.IsRemovedAds())
        {
            btnNoAds.gameObject.SetActive(false);
            btnRestoreAds.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
        // Moving the panel to the end of its parent's children makes Unity UI draw it above its
        // siblings.
        this.transform.SetAsLastSibling();
        SetHintText();
        AnimationShow();
    }

    /// <summary>
    /// Only refreshes the label from CurHint; the hint count must already have been raised by the
    /// caller.
    /// </summary>
    public void IncreaseHint()
    {
        SetHintText();
    }

    /// <summary>
    /// Builds "3 hints." for 3 and "1 hint." for 1. Zero gives "0 hint." because the plural is
    /// added only above 1.
    /// </summary>
    private void SetHintText()
    {
        string text = CSingleton<CGameManager>.Instance.CurHint + " hint";
        if (CSingleton<CGameManager>.Instance.CurHint > 1)
            text += "s";
        text += ".";
        lblNumHint.text = text;
    }

    /// <summary>
    /// Receives the id of what succeeded. The non-consumable product id marks ads as removed and
    /// hides both ad buttons and the banner. "video" refreshes the count, or at zero left runs
    /// SetStateVideo to start the cooldown. Any other id, including "share", changes nothing in
    /// this panel.
    /// </summary>
    void OnSuccessIAP(string idBuy)
    {
        if (idBuy == SDKSingleton<SDKManager>.Instance.Data.Model.IAP.NonConsumableID)
        {
            CSingleton<CDataManager>.Instance.DoneRemoveAds();
            btnNoAds.gameObject.SetActive(false);
            btnRestoreAds.gameObject.SetActive(false);
            SDKSingleton<AdsManager>.Instance.HideBanner();
        }
        else if (idBuy == "video")
        {
            if (CSingleton<CGameManager>.Instance.CurVideo <= 0)
            {
                SetStateVideo();
            }
            else
            {
                lblNumVideo.text = CSingleton<CGameManager>.Instance.CurVideo.ToString();
            }
        }
        else // is common package
        {
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so while Time.timeScale is 0 the callback does not fire.
    /// </summary>
    IEnumerator DelayToHandle(float dt, Action OnComplete)
    {
        yield return new WaitForSeconds(dt);
        OnComplete();
    }

    private void SetStateShare()
    {
        // -1 means no share time is stored, which leaves the button open. Otherwise the long is
        // read back with DateTime.FromBinary and subtracted from DateTime.Now.
        long tmpTime = CSingleton<CDataManager>.Instance.GetTimeShare();

        if (tmpTime == -1)
        {
            lblTimeShare.gameObject.SetActive(false);
            imgShare.gameObject.SetActive(true);
            btnShare.interactable = true;
        }
        else
        {
            cacheTimeShare = DateTime.Now.Subtract(DateTime.FromBinary(tmpTime));

            // The share cooldown is two hours: 7200 seconds or more since the share reopens the
            // button. Otherwise the time left is 120 minutes minus the elapsed time, so 30 minutes
            // elapsed shows 01:30:00.
            if (cacheTimeShare.TotalSeconds >= 7200)
            {
                lblTimeShare.gameObject.SetActive(false);
                imgShare.gameObject.SetActive(true);
                btnShare.interactable = true;
                IsCounterShare = false;
            }
            else
            {
                TimeSpan tmp = new TimeSpan(0, 0, 120, 0);
                cacheTimeShare = tmp - cacheTimeShare;

                lblTimeShare.gameObject.SetActive(true);
                imgShare.gameObject.SetActive(false);
                lblTimeShare.text = ConvertTime(cacheTimeShare);
                btnShare.interactable = false;
                IsCounterShare = true;
            }
        }
    }

    private void SetStateVideo()
    {
        // set number
        CSingleton<CGameManager>.Instance.CurVideo = CSingleton<CDataManager>.Instance.GetNumVideo();
        lblNumVideo.text = CSingleton<CGameManager>.Instance.CurVideo.ToString();

        if (CSingleton<CGameManager>.Instance.CurVideo <= 0)
        {
            imgNumVideo.gameObject.SetActive(false);
            imgVideo.gameObject.SetActive(false);
            lblTimeVideo.gameObject.SetActive(true);
            btnVideo.interactable = false;
        }
        else
        {
            imgNumVideo.gameObject.SetActive(true);
            imgVideo.gameObject.SetActive(true);
            lblTimeVideo.gameObject.SetActive(false);
            btnVideo.interactable = true;
        }

        // While plays remain, the stored cooldown start is ignored.
        if (CSingleton<CGameManager>.Instance.CurVideo > 0)
            return;

        long tmpTime = CSingleton<CDataManager>.Instance.GetTimeVideo();
        // -1 means no cooldown start is stored, so the button reopens even though the count is at
        // zero.
        if (tmpTime == -1)
        {
            imgNumVideo.gameObject.SetActive(true);
            lblTimeVideo.gameObject.SetActive(false);
            imgVideo.gameObject.SetActive(true);
            btnVideo.interactable = true;
        }
        else
        {
            cacheTimeVideo = DateTime.Now.Subtract(DateTime.FromBinary(tmpTime));

            // The video cooldown is ten hours: 36000 seconds or more resets the stored play count.
            // Otherwise the time left is 600 minutes minus the elapsed time, so 9 hours 59 minutes
            // elapsed shows 00:01:00.
            if (cacheTimeVideo.TotalSeconds >= 36000)
            {
                lblTimeVideo.gameObject.SetActive(false);
                imgVideo.gameObject.SetActive(true);
                btnVideo.interactable = true;
                IsCounterVideo = false;

                // reset number video
                imgNumVideo.gameObject.SetActive(true);
                CSingleton<CDataManager>.Instance.ResetNumVideo();
                CSingleton<CGameManager>.Instance.CurVideo = CSingleton<CDataManager>.Instance.GetNumVideo();
                lblNumVideo.text = CSingleton<CGameManager>.Instance.CurVideo.ToString();
            }
            else
            {
                TimeSpan tmp = new TimeSpan(0, 0, 600, 0);
                cacheTimeVideo = tmp - cacheTimeVideo;

                lblTimeVideo.gameObject.SetActive(true);
                imgVideo.gameObject.SetActive(false);
                lblTimeVideo.text = ConvertTime(cacheTimeVideo);
                btnVideo.interactable = false;
                IsCounterVideo = true;
            }
        }
    }

    /// <summary>
    /// Formats the hours, minutes and seconds of the span as two digits each, so 1 hour 30 minutes
    /// gives 01:30:00. The days component is not included.
    /// </summary>
    private string ConvertTime(TimeSpan time)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
    }

    #endregion
}
