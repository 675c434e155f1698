/*
 * Main-menu controller that wires six buttons to handlers which play a click sound and then act.
 * It hides the info, shop and hint panels before showing the info or shop panel, and turns
 * completion events into hint rewards. Rate, leaderboard and share first ask the native SDK for a
 * connectivity check and share one busy flag. The success-event subscription is added in OnEnable
 * and removed in OnDisable, and both steps are skipped when no event dispatcher instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;

public class SceneMenu : MonoBehaviour
{
    public Button btnPlay;
    public Button btnShop;
    public Button btnRate;
    public Button btnLeader;
    public Button btnShare;
    public Button btnInfo;
    public GameObject pInfo;
    public GameObject pShop;
    public GameObject pGetHint;

    public EventSystem myEventSystem;

    /// <summary>
    /// Set when a connectivity check starts and cleared inside its callback; while it is true,
    /// rate, leaderboard and share clicks return at once.
    /// </summary>
    private bool inCheck;

    // Use this for initialization	
    void Awake()
    {
        // Renames the hosting GameObject at startup, so any lookup by name must use this string.
        name = "MENU_CONTAINER";

        // Runs before the listeners are added, so the panels start hidden and the game manager is
        // set up before any click can arrive.
        Init();
        btnPlay.onClick.AddListener(delegate { OnButtonPlay(); });
        btnInfo.onClick.AddListener(delegate { OnButtonInfo(); });
        btnShop.onClick.AddListener(delegate { OnButtonShop(); });
        btnRate.onClick.AddListener(delegate { OnButtonRate(); });
        btnLeader.onClick.AddListener(delegate { OnButtonLeader(); });
        btnShare.onClick.AddListener(delegate { OnButtonShare(); });
    }

    private void OnEnable()
    {
        if(CSingleton<CEventDispatcher>.HasInstance)
            CEventDispatcher.OnSuccessDone += OnSuccessDone;
    }

    private void OnDisable()
    {
        if (CSingleton<CEventDispatcher>.HasInstance)
            CEventDispatcher.OnSuccessDone -= OnSuccessDone;
    }

    private void OnButtonPlay()
    {
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SceneManager.LoadScene("MainScene");
    }

    private void OnButtonRate()
    {
        if (inCheck) return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        // The callback gets the connectivity result: true opens the rating page, false shows a
        // message, and the busy flag is cleared in both cases.
        SDK.SDKSingleton<SDK.SDKManager>.Instance.Native.OnCheckInternetConnection(delegate(bool obj)
        {
            if (obj)
            {
                SDK.SDKSingleton<SDK.SDKManager>.Instance.Native.GotoRateAppWithUrl();
            }
            else
            {
                SDK.SDKSingleton<SDK.SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }

            inCheck = false;
        });
    }


    private void OnButtonLeader()
    {
        if (inCheck) return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDK.SDKSingleton<SDK.SDKManager>.Instance.Native.OnCheckInternetConnection(delegate(bool obj)
        {
            if (obj)
            {
                // Center may be null; then no leaderboard appears, but the flag below is still
                // cleared.
                if (SDK.SDKSingleton<SDK.SDKManager>.Instance.Center != null)
                    SDK.SDKSingleton<SDK.SDKManager>.Instance.Center.ShowLeaderboardUI();
            }
            else
            {
                SDK.SDKSingleton<SDK.SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }
            inCheck = false;
        });
    }

    private void OnButtonShare()
    {
        if (inCheck) return;
        inCheck = true;
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        SDK.SDKSingleton<SDK.SDKManager>.Instance.Native.OnCheckInternetConnection(delegate(bool obj)
        {
            if (obj)
            {
                SDK.SDKSingleton<SDK.SDKManager>.Instance.Native.ShareWithUrl();
            }
            else
            {
                SDK.SDKSingleton<SDK.SDKManager>.Instance.ShowMessage("Please check your internet connection !");
            }
            inCheck = false;
        });
    }

    private void OnButtonInfo()
    {
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        HideAllPanel();
        // Show is called only when the component exists; otherwise the panel stays hidden, because
        // HideAllPanel just deactivated it.
        if (pInfo.GetComponent<MenuInfo>())
            pInfo.GetComponent<MenuInfo>().Show();
    }

    private void OnButtonShop()
    {
        CSingleton<CAudioManager>.Instance.PlaySound(SoundGame.Button);
        HideAllPanel();
        if (pShop.GetComponent<ShopBuy>())
            pShop.GetComponent<ShopBuy>().Show();
    }
    public void Init(){
        // Init is called only when no instance existed before this access, so an existing game
        // manager is not initialized again.
        if (!CSingleton<CGameManager>.HasInstance)
            CSingleton<CGameManager>.Instance.Init();
        HideAllPanel();
    }
    private void HideAllPanel()
    {
        pInfo.SetActive(false);
        pShop.SetActive(false);
        pGetHint.SetActive(false);
    }


    public void IncreaseHint()
    {
        // Raises the in-memory count and then stores it, so 5 hints become 6 and 6 is saved; an
        // open shop is also told about the increase.
        CSingleton<CGameManager>.Instance.CurHint += 1;
        CSingleton<CDataManager>.Instance.SetCurHint(CSingleton<CGameManager>.Instance.CurHint);
        if (pShop.activeSelf && pShop.GetComponent<ShopBuy>())
            pShop.GetComponent<ShopBuy>().IncreaseHint();
    }

    public void GetRewardHint(int value)
    {
        pGetHint.SetActive(true);
        if(pGetHint.GetComponent<GetHint>())
        {
            // Anchors the reward on the shop's hint image when the shop is open, and otherwise on
            // this menu's transform.
            if(pShop.activeSelf && pShop.GetComponent<ShopBuy>())
                pGetHint.GetComponent<GetHint>().Init(value, pShop.GetComponent<ShopBuy>().imgGetHint.transform);
            else
                pGetHint.GetComponent<GetHint>().Init(value, transform);
        }
    }

    private void OnSuccessDone(string idBuy)
    {
        // Maps each completed id to a hint reward: ConsumableID1 gives 4, ConsumableID3 gives 20,
        // and "video" and "share" give 2 each; any other id gives nothing.
        if(idBuy == SDK.SDKSingleton<SDK.SDKManager>.Instance.Data.Model.IAP.ConsumableID1)
        {
            GetRewardHint(4);
        }
        else if (idBuy == SDK.SDKSingleton<SDK.SDKManager>.Instance.Data.Model.IAP.ConsumableID3)
        {
            GetRewardHint(20);
        }
        else if (idBuy == "video")
        {
            GetRewardHint(2);
        }
        else if (idBuy == "share")
        {
            GetRewardHint(2);
        }
        else
        {
            
        }
    }
}
