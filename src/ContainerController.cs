/*
 * Runs the in-level screen of a level-based puzzle game: Awake caches the rest positions of the
 * edge controls, wires the buttons, then either shows the tutorial or plays the slide-in
 * transition before building the current level's map. Panels are hidden together through
 * HideAllPanel before one is opened. Hint and video counts live on CGameManager, and SetHintText
 * and SetTextNumVideo copy them into labels. Purchase and reward events come in through
 * CEventDispatcher and become hint reward animations. A win captures a screenshot, shows the win
 * panel and advances and saves the level, and GoNextLevel or ResetGame then rebuild the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

using SDK;

public class ContainerController : MonoBehaviour
{
	public GameObject pMap;
	public GameObject pHelp;
	public GameObject pWin;
	public GameObject pHint;
	public GameObject pNumHint;
	public GameObject pBottom;
	public GameObject pShop;
	public GameObject pTutorial;
	public GameObject pGetHint;

	public Button btnHelp;
	public Button btnReset;
	public Button btnHint;
	public Button btnVideo;
	public Button btnBack;
	public Button btnSound;
	public Button btnAsk;
	public Text lblLevel;
	public Text lblNumHint;
	public Text lblNumVideo;
	public Image imgIconHint;

	public EventSystem myEventSystem;

	/// <summary>
	/// Rest positions of the edge controls, read once in Awake before any tween moves them.
	/// AnimationTransition and OnTriggerHelp always start or end at these values, so they must be
	/// captured while the controls are still at their scene layout.
	/// </summary>
	private Vector3 posBtnHelp;
	private Vector3 posBtnBack;
	private Vector3 posSound;
	private Vector3 posBottom;
	private Vector3 posAsk;
	/// <summary>
	/// Shared busy flag for OnButtonVideo and OnButtonAsk. It is set before the asynchronous
	/// connection check and cleared in its callback, so a pending check on either button also
	/// blocks the other.
	/// </summary>
	private bool inCheck;

	private void Awake()
	{
		name = "CONTAINER_CONTROLLER";
		// Initialises the game manager only when no instance exists yet, so the CurLevel, CurHint
		// and CurVideo reads later in Awake see initialised state.
		if (!CGameManager.HasInstance)
			CGameManager.Instance.Init();

		CDataManager.Instance.CheckTimeVideo();

		pHelp.SetActive(false);
		pHint.SetActive(false);

		// These are read before AnimationTransition further down in Awake starts moving the same
		// transforms.
		posBtnHelp = btnHelp.transform.localPosition;
		posBtnBack = btnBack.transform.localPosition;
		posSound = btnSound.transform.localPosition;
		posBottom = pBottom.transform.localPosition;
		posAsk = btnAsk.transform.localPosition;

		//add button event
		btnHelp.onClick.AddListener(() => {
			OnButtonHelp();
		});

		btnReset.onClick.AddListener(() => {
			OnButtonReset();
		});

		btnHint.onClick.AddListener(() => {
			OnButtonHint();
		});

		btnVideo.onClick.AddListener(() => {
			OnButtonVideo();
		});

		btnBack.onClick.AddListener(() => {
			OnButtonBack();
		});

		btnSound.onClick.AddListener(() => {
			OnButtonSound();
		});

		btnAsk.onClick.AddListener(() => {
			OnButtonAsk();
		});

		SetHintText();

		btnBack.gameObject.SetActive(true);
		btnSound.gameObject.SetActive(true);
		pBottom.SetActive(true);

		if (btnSound.GetComponent<SoundButton>())
			btnSound.GetComponent<SoundButton>()
			        .Init(!CAudioManager.Instance.IsMuted());

		// Runs before the tutorial check, so the tutorial branch below has to reactivate pTutorial
		// after everything has been hidden.
		HideAllPanel();

		// A finished tutorial means its object is destroyed and the normal slide-in plays.
		// Otherwise the help button stays hidden until OnButtonHelpAtTutorial shows it again.
		if (CDataManager.Instance.IsDoneTutorial())
		{
			btnHelp.gameObject.SetActive(true);
			if (pTutorial != null)
				Destroy(pTutorial);
			AnimationTransition(true);
		}
		else
		{
			if (pTutorial != null)
			{
				btnHelp.gameObject.SetActive(false);

				// The tutorial is flagged as done as soon as it appears, so the next Awake takes
				// the first branch even if the player leaves partway through.
				CDataManager.Instance.SetDoneTutorial();
				pTutorial.SetActive(true);
				pTutorial.transform.SetAsLastSibling();

				//animation tutorial
				if (pTutorial.GetComponent<MainTutorial>())
					pTutorial.GetComponent<MainTutorial>()
					         .DoAnimationShow();
			}
		}

		inCheck = false;

		InitMap();
		SetTextNumVideo();
	}

	private void OnEnable()
	{
		if (CEventDispatcher.HasInstance)
			CEventDispatcher.OnTriggerHelp += OnTriggerHelp;
		if (CEventDispatcher.HasInstance)
			CEventDispatcher.OnSuccessDone += OnSuccessDone;
	}

	private void OnDisable()
	{
		if (CEventDispatcher.HasInstance)
			CEventDispatcher.OnTriggerHelp -= OnTriggerHelp;
		if (CEventDispatcher.HasInstance)
			CEventDispatcher.OnSuccessDone -= OnSuccessDone;
	}

	public void InitMap()
	{
		// Past LevelToRate, and only when online, a rating prompt has a 35 percent chance.
		// Random.Range(0, 100) returns 0 to 99, and the 35 values from 0 to 34 pass the check.
		if (CDataManager.Instance.GetCurLevel() > CGameManager.Instance.LevelToRate)
		{
			SDKManager.Instance.Native.OnCheckInternetConnection(obj => {
				if (obj)
				{
					int rand = UnityEngine.Random.Range(0, 100);
					if (rand < 35)
						SDKManager.Instance.RateUs();
				}
			});
		}

		// Unity destroys objects at the end of the frame, so the old children still exist while
		// LoadMap runs in this same call.
		if (pMap.transform.childCount > 0)
		{
			foreach (Transform child in pMap.transform)
			{
				Destroy(child.gameObject);
			}
		}

		DetailModel model = CDataManager.Instance
		                                .GetDetailLevelByIndex(CGameManager.Instance.CurLevel);

		if (pMap.GetComponent<MapController>())
			pMap.GetComponent<MapController>()
			    .LoadMap(model);

		pWin.SetActive(false);
		pHelp.SetActive(false);

		SetHintText();

		lblLevel.gameObject.SetActive(true);
		// For example, CurLevel 12 shows "Level 12/999".
		lblLevel.text = "Level " + CGameManager.Instance.CurLevel + "/" + 999;
	}

	//********************************
	//button panel
	//********************************

	//button help
	void OnButtonHelp()
	{
		CAudioManager.Instance.PlaySound(SoundGame.Button);

		HideAllPanel();
		pHelp.SetActive(true);
		pHelp.transform.SetAsLastSibling();

		if (pHelp.GetComponent<MainHelp>())
			pHelp.GetComponent<MainHelp>()
			    .Init(pMap.GetComponent<MapController>().GetItemHelps());
	}

	//button reset
	void OnButtonReset()
	{
		CAudioManager.Instance.PlaySound(SoundGame.Button);

		lblLevel.gameObject.SetActive(true);

		if (pMap != null && pMap.GetComponent<MapController>())
			pMap.GetComponent<MapController>()
			    .OnResetGame();
	}

	//button hint
	void OnButtonHint()
	{
		CAudioManager.Instance.PlaySound(SoundGame.Button);

		// With a hint in stock, one is used and the hint panel opens over whatever is showing.
		// With none left, every panel is hidden and the shop opens instead.
		if (CGameManager.Instance.CurHint > 0)
		{
			CGameManager.Instance.CurHint -= 1;
			SetHintText();

			pHint.SetActive(true);
			if (pHint.GetComponent<MainHint>())
				pHint.GetComponent<MainHint>()
				     .Init();
		}
		else
		{
			HideAllPanel();
			if (pShop.GetComponent<ShopBuy>())
				pShop.GetComponent<ShopBuy>()
				     .Show();
		}
	}

	//button back
	void OnButtonBack()
	{
		CAudioManager.Instance.PlaySound(SoundGame.Button);

		// The menu scene loads only after the slide-out tween completes.
		AnimationTransition(false, () => {
			SceneManager.LoadScene("MenuScene");	
		});
	}

	//button video
	void OnButtonVideo()
	{
		if (inCheck)
			return;

		inCheck = true;

		CAudioManager.Instance.PlaySound(SoundGame.Button);

		SDKManager.Instance.Native.OnCheckInternetConnection(obj => {
			if (obj)
			{
				// The label is refreshed right after the ad is requested. The reward itself
				// arrives later as OnSuccessDone("video"), which refreshes the label again.
				AdsManager.Instance.ShowRewardVideo();
				SetTextNumVideo();
			}
			else
			{
				SDKManager.Instance.ShowMessage("Please check your internet connection !");
			}
			inCheck = false;
		});
	}

	//button ask
	void OnButtonAsk()
	{
		if (inCheck)
			return;

		inCheck = true;

		CAudioManager.Instance.PlaySound(SoundGame.Button);

		SDKManager.Instance.Native.OnCheckInternetConnection(obj => {
			if (obj)
			{
				SDKManager.Instance.Native.ShareWithScreenshot();
			}
			else
			{
				SDKManager.Instance.ShowMessage("Please check your internet connection !");
			}
			inCheck = false;
		});
	}

	void OnButtonSound()
	{
		CAudioManager.Instance.PlaySound(SoundGame.Button);

		// The state is switched before the icon is refreshed, so Init receives the new mute state.
		CAudioManager.Instance.SwitchState();

		if (btnSound.GetComponent<SoundButton>())
			btnSound.GetComponent<SoundButton>()
			        .Init(!CAudioManager.Instance.IsMuted());
	}

	//********************************
	//event dispatcher
	//********************************

	void OnSuccessDone(string idBuy)
	{
		// Maps a purchase or reward id to a hint count: ConsumableID1 gives 4, ConsumableID3 gives
		// 20, and "video" and "share" each give 2. Any other id is ignored.
		if (idBuy == SDKManager.Instance.Data.Model.IAP.ConsumableID1)
		{
			//hint + 4
			GetRewardHint(4);
		}
		else if (idBuy == SDKManager.Instance.Data.Model.IAP.ConsumableID3)
		{
			//hint + 20
			GetRewardHint(20);
		}
		else if (idBuy == "video")
		{
			SetTextNumVideo();
			GetRewardHint(2);
		}
		else if (idBuy == "share")
		{
			GetRewardHint(2);
		}
	}

	public void OnWinGame()
	{
		HideAllPanel();

		// Panels are hidden before the capture so they do not appear in the screenshot. All of the
		// win handling runs in the callback once the image exists.
		StartCoroutine(SDKManager.Instance.Native.TakeScreenshot(obj => {
			AnimationTransition(false);

			lblLevel.gameObject.SetActive(false);

			if (pWin != null && pWin.GetComponent<MainWin>())
				pWin.GetComponent<MainWin>()
				    .ShowWin(obj);

			//update score
			CGameManager.Instance.CurLevel++;
			// The saved level is the incremented one, and so is the reported score. Finishing
			// level 12 saves and reports 13.
			CDataManager.Instance.SetCurLevel(CGameManager.Instance.CurLevel);
			if(SDKManager.Instance.Center != null)
				SDKManager.Instance.Center.ReportScore(CGameManager.Instance.CurLevel);
		}));
	}

	void OnTriggerHelp()
	{
		// Snaps back to the cached rest position and DOKill stops any running bounce without
		// completing it, so repeated triggers cannot drift the button. The bounce is +10, -20, +10
		// and nets to zero.
		btnHelp.transform.localPosition = posBtnHelp;

		btnHelp.transform.DOKill();
		btnHelp.transform.DOLocalMoveY(btnHelp.transform.localPosition.y + 10, 0.1f)
		       .OnComplete(() => {
			btnHelp.transform.DOLocalMoveY(btnHelp.transform.localPosition.y - 20, 0.2f)
			       .OnComplete(() => {
				btnHelp.transform.DOLocalMoveY(btnHelp.transform.localPosition.y + 10, 0.1f);
			});
		});
	}

	//***********************************************
	//custom
	//***********************************************

	void SetHintText()
	{
		// A negative count is clamped to 0 and written back before it is displayed.
		if (CGameManager.Instance.CurHint < 0)
		{
			CGameManager.Instance.CurHint = 0;
		}
		lblNumHint.text = CGameManager.Instance.CurHint.ToString();
	}

	/// <summary>
	/// With isIn true, the back button starts 200 units to the left, sound and ask start 200 to the
	/// right and the bottom bar starts 200 below, and each slides to its rest position over 0.8 s.
	/// With isIn false the same moves run in reverse. Input stays off until the bottom bar's tween
	/// completes, which re-enables it before OnComplete runs.
	/// </summary>
	void AnimationTransition(bool isIn, UnityAction OnComplete = null)
	{

		if (myEventSystem != null)
			myEventSystem.enabled = false;
		
		// These objects are activated first so they can be tweened from their start positions. The
		// slide-out branch deactivates them again when it finishes.
		btnBack.gameObject.SetActive(true);
		btnSound.gameObject.SetActive(true);
		pBottom.SetActive(true);

		if (isIn)
		{
			btnBack.transform.localPosition = new Vector3(posBtnBack.x - 200, posBtnBack.y, posBtnBack.z);
			btnBack.transform.DOLocalMoveX(posBtnBack.x, 0.8f);

			btnSound.transform.localPosition = new Vector3(posSound.x + 200, posSound.y, posSound.z);
			btnSound.transform.DOLocalMoveX(posSound.x, 0.8f);

			btnAsk.transform.localPosition = new Vector3(posAsk.x + 200, posAsk.y, posAsk.z);
			btnAsk.transform.DOLocalMoveX(posAsk.x, 0.8f);

			pBottom.transform.localPosition = new Vector3(posBottom.x, posBottom.y - 200, posBottom.z);
			pBottom.transform.DOLocalMoveY(posBottom.y, 0.8f)
			       .OnComplete(() => {
				if (myEventSystem != null)
					myEventSystem.enabled = true;
				
				if (OnComplete != null)
					OnComplete();
			});
		}
		else
		{
			btnBack.transform.localPosition = posBtnBack;
			btnBack.transform.DOLocalMoveX(posBtnBack.x - 200, 0.8f);

			btnSound.transform.localPosition = posSound;
			btnSound.transform.DOLocalMoveX(posSound.x + 200, 0.8f);

			btnAsk.transform.localPosition = posAsk;
			btnAsk.transform.DOLocalMoveX(posAsk.x + 200, 0.8f);

			pBottom.transform.localPosition = posBottom;
			pBottom.transform.DOLocalMoveY(posBottom.y - 200, 0.8f)
			       .OnComplete(() => {
				if (myEventSystem != null)
					myEventSystem.enabled = true;

				btnBack.gameObject.SetActive(false);
				btnSound.gameObject.SetActive(false);
				pBottom.SetActive(false);

				if (OnComplete != null)
					OnComplete();
			});
		}
	}

	public void GoNextLevel()
	{
		
		HideAllPanel();
		
		// Only levels below 999 are rebuilt. At 999 the panels are hidden and no map is loaded.
		if (CGameManager.Instance.CurLevel < 999)
		{
			AnimationTransition(true);
			
			InitMap();
		}
	}

	public void ResetGame()
	{
		// Replays the level that was just won, sliding the controls back in and reloading that
		// level's map.
		HideAllPanel();

		AnimationTransition(true);

		lblLevel.gameObject.SetActive(true);
		// The win already moved CurLevel on and saved it; the replayed level is the one before.
		CGameManager.Instance.CurLevel--;
		
		if (pMap != null && pMap.GetComponent<MapController>())
			pMap.GetComponent<MapController>()
			    .OnResetGame();
	}

	void HideAllPanel()
	{
		pHelp.SetActive(false);
		pHint.SetActive(false);
		pWin.SetActive(false);
		pShop.SetActive(false);
		pGetHint.SetActive(false);
		if (pTutorial != null)
			pTutorial.SetActive(false);
	}

	/// <summary>
	/// Opens the help panel from the tutorial and shows the help button again, which was hidden in
	/// Awake. Unlike OnButtonHelp, it plays no sound and does not move the panel to last sibling.
	/// </summary>
	public void OnButtonHelpAtTutorial()
	{
		btnHelp.gameObject.SetActive(true);

		HideAllPanel();

		pHelp.SetActive(true);

		//Init help panel
		if (pHelp.GetComponent<MainHelp>())
			pHelp.GetComponent<MainHelp>()
			    .Init(pMap.GetComponent<MapController>()
			              .GetItemHelps());
	}

	/// <summary>
	/// Adds one hint and saves it. If the shop is open, its own display is updated as well.
	/// </summary>
	public void IncreaseHint()
	{
		CGameManager.Instance.CurHint += 1;
		CDataManager.Instance.SetCurHint(CGameManager.Instance.CurHint);
		SetHintText();

		if (pShop.activeSelf)
			if (pShop.GetComponent<ShopBuy>())
				pShop.GetComponent<ShopBuy>()
				     .IncreaseHint();
	}

	/// <summary>
	/// The target transform given to GetHint is the shop's imgGetHint while the shop is open, and
	/// the HUD hint icon imgIconHint otherwise.
	/// </summary>
	public void GetRewardHint(int value)
	{
		pGetHint.SetActive(true);
		pGetHint.transform.SetAsLastSibling();

		if (pGetHint.GetComponent<GetHint>())
		{
			if (pShop.activeSelf && pShop.GetComponent<ShopBuy>())
			{
				pGetHint.GetComponent<GetHint>()
				        .Init(value, pShop.GetComponent<ShopBuy>().imgGetHint.transform);
			}
			else
			{
				pGetHint.GetComponent<GetHint>()
				        .Init(value, imgIconHint.transform);
			}
		}
	}

	/// <summary>
	/// The video button shows only while CurVideo is positive. A zero or negative count is stored
	/// as 0 and the button is hidden.
	/// </summary>
	void SetTextNumVideo()
	{
		if (CGameManager.Instance.CurVideo > 0)
		{
			btnVideo.gameObject.SetActive(true);

			lblNumVideo.text = CGameManager.Instance.CurVideo.ToString();
		}
		else
		{
			CGameManager.Instance.CurVideo = 0;
			btnVideo.gameObject.SetActive(false);
		}
	}
}
