/*
 * Drives a menu panel whose buttons open the fan page, the store, a donation purchase or the rate
 * page, or simply close the panel. Each online action plays the button sound and runs an
 * asynchronous internet check from the SDK. It then either opens its target or shows a connection
 * message. The inCheck flag blocks every other online button until the pending check's callback
 * clears it. Show reactivates the panel and plays a short scale-in while input on the scene's
 * event system is switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using SDK;

public class MenuInfo : MonoBehaviour
{
    public Button btnFacebook;
    public Button btnMore;
    public Button btnDonate;
    public Button btnFeedback;
    public Button btnPlay;

    public GameObject pContain;

    /// <summary>
    /// Set before each connection check and cleared in its callback whatever the result, so online
    /// taps are ignored in between.
    /// </summary>
    private bool inCheck;

    private void Awake()
    {
        // Listeners are added in Awake, once per instance.
        btnPlay.onClick.AddListener(delegate () {
            OnButtonPlay();
        });

        btnMore.onClick.AddListener(delegate () {
            OnButtonMore();
        });

        btnDonate.onClick.AddListener(delegate () {
            OnButtonDonate();
        });

        btnFeedback.onClick.AddListener(delegate () {
            OnButtonFeedback();
        });

        btnFacebook.onClick.AddListener(delegate () {
            OnButtonFacebook();
        });

    }

    private void OnButtonFacebook()
    {
        // While another check is pending, the whole handler is skipped, button sound included.
        if (inCheck)
            return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKManager.Instance.Native.OnCheckInternetConnection((obj) =>
        {
            {
                if (obj)
                {

                    SDKManager.Instance.Native.GotoFanpage();
                }
                else
                { 
                    SDKManager.Instance.ShowMessage("Please check your internet connection !");
                }
            }
            inCheck = false;
        });
    }

    private void OnButtonFeedback()
    {
        if (inCheck)
            return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKManager.Instance.Native.OnCheckInternetConnection((obj) =>
        {
            {
                if (obj)
                {

                    SDKManager.Instance.Native.GotoRateAppWithUrl();
                }
                else
                { 
                    SDKManager.Instance.ShowMessage("Please check your internet connection !");
                }
            }
            inCheck = false;
        });
    }

    private void OnButtonDonate()
    {
        if (inCheck)
            return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKManager.Instance.Native.OnCheckInternetConnection((obj) =>
        {
            if (obj)
            {
             SDKManager.Instance.Iap.BuyDonateApp();

            }
            else
            {
                SDKManager.Instance.ShowMessage("Please check your internet connection !");
            }
            inCheck = false;
        });
    }

    private void OnButtonPlay()
    {
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        // Play has no inCheck guard; it plays the button sound and just hides the panel.
        this.gameObject.SetActive(false);
    }

    private void OnButtonMore()
    {
        if (inCheck)
            return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDKManager.Instance.Native.OnCheckInternetConnection((obj) =>
        {
            {
                if (obj)
                {
                    SDKManager.Instance.Native.GoToMyStore();
                }
                else
                {
                    SDKManager.Instance.ShowMessage("Please check your internet connection !");
                }
            }
            inCheck = false;
        });
    }

    void AnimationShow()
    {
        // Input is blocked through the SceneMenu on the MENU_CONTAINER object. If either one is
        // absent, the animation still plays without blocking input.
        GameObject menu = GameObject.Find("MENU_CONTAINER");
        EventSystem curEvent = null;
        if(menu != null && menu.GetComponent<SceneMenu>())
        {
            curEvent = menu.GetComponent<SceneMenu>().myEventSystem;
        }
        if(curEvent != null)
        {
            curEvent.enabled = false;
        }


        // The panel starts at 90% scale and tweens to full size over 0.5 seconds. The completion
        // callback re-enables the same event system captured above.
        pContain.transform.localScale = Vector3.one * 0.9f;

        pContain.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate () {
            if (curEvent != null)
            {
                curEvent.enabled = true;
            }
        });
    }
    public  void Show()
    {
        // The object is activated before the tween starts.
        this.gameObject.SetActive(true);
        AnimationShow();
    }
}
