/*
 * Controls the level-complete panel. ShowWin plays the win sound, fills the level label and a
 * screenshot preview, and slides the panel down. When the slide ends it may grant bonus hints and
 * may show an interstitial. Reset and Next slide the panel away before calling
 * ContainerController, Home loads the menu scene, and Share passes the preview sprite to the SDK.
 * Every slide disables scene input until it finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SDK;

public class MainWin : MonoBehaviour {

	public Button btnShare;
	public Button btnHome;
	public Button btnReset;
	public Button btnPlay;

	public GameObject pContain;
	public GameObject pHint;

	public Text lblLevel;
	public Text lblHint;

	public Image imgIconHint;
	public Image imgShare;

	/// <summary>
	/// Resting Y of pContain, read in Awake; the slides move relative to it.
	/// </summary>
	private float posYContain;

	// Use this for initialization
	void Awake () {

		btnShare.onClick.AddListener(() =>{
			OnButtonShare();
		});

		btnHome.onClick.AddListener(() =>{
			OnButtonHome();
		});

		btnReset.onClick.AddListener(() =>{
			OnButtonReset();
		});

		btnPlay.onClick.AddListener(() =>{
			OnButtonPlay();
		});

		posYContain = pContain.transform.localPosition.y;

		imgIconHint.gameObject.SetActive (false);

		pHint.SetActive (false);

	}

	void OnButtonHome()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);
		SceneManager.LoadScene ("MenuScene");
	}

	void OnButtonReset()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);
		GameObject mainContainer = GameObject.Find("CONTAINER_CONTROLLER");
		if (mainContainer != null )
        {
			if (mainContainer.GetComponent<ContainerController>())
            {
				// The reset runs in the completion callback, so the game is reset only after the
				// panel has left the screen.
				OnAnimation (false, () => {
					mainContainer.GetComponent<ContainerController> ().ResetGame ();
				});
			}
        }
	}

	void OnButtonPlay()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);
		GameObject mainContainer = GameObject.Find("CONTAINER_CONTROLLER");
		if (mainContainer != null )
        {
			if (mainContainer.GetComponent<ContainerController>())
            {
				OnAnimation (false, () => {
					mainContainer.GetComponent<ContainerController> ().GoNextLevel ();
				});
			}
        }
	}

	void OnButtonShare()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);

		SDKSingleton<SDKManager>.Instance.Native.ShareWithSprite (imgShare.sprite);


	}

	/// <summary>
	/// The panel is activated and moved to the last sibling before it animates, so it draws over
	/// the other UI.
	/// </summary>
	public void ShowWin(Texture2D tex)
    {

		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Pass_Level);

		gameObject.SetActive (true);
		transform.SetAsLastSibling ();
		// The total is fixed, e.g. "Level 12/999".
		lblLevel.text = "Level " + CSingleton<CGameManager>.Instance.CurLevel.ToString () + "/" + 999.ToString();
		AddImageShare (tex);
		OnAnimation (true, ()=>{
			SetAddHint ();

			// Random.Range(0, 100) gives 0 to 99, so a frequency of 10 gives about 10 %.
			if (Random.Range(0, 100) < SDKSingleton<AdsManager>.Instance.Data.DisplayFrequencyOfInterstitial)
			{
				SDKSingleton<AdsManager>.Instance.ShowInterstitial ();
			}
		});
	}

	/// <summary>
	/// Slides pContain for 1 s between its resting Y and 0.8 screen heights above it, e.g. 1536
	/// units when Screen.height is 1920. Showing starts above and drops to rest; hiding starts at
	/// rest and rises. In both cases input is enabled again before OnComplete runs.
	/// </summary>
	void OnAnimation(bool isShow, UnityEngine.Events.UnityAction OnComplete)
    {
		// The bonus-hint box is hidden in both directions; SetAddHint shows it again only when a
		// bonus is granted.
		pHint.SetActive(false);

		GameObject mainContainer = GameObject.Find("CONTAINER_CONTROLLER");
		EventSystem curEvent = null;
		if (mainContainer != null )
        {
			if (mainContainer.GetComponent<ContainerController>())
            {
				curEvent = mainContainer.GetComponent<ContainerController>().myEventSystem;
			}
        }

		if (curEvent != null) {
			curEvent.enabled = false;
		}

		if (isShow) {
			if (!gameObject.activeSelf)gameObject.SetActive (true);

			pContain.transform.localPosition = new Vector3 (pContain.transform.localPosition.x, posYContain + Screen.height * 0.8f, pContain.transform.localPosition.z);
			pContain.transform.DOLocalMoveY (posYContain, 1f).OnComplete ( () => {
				if(curEvent != null)curEvent.enabled = true;
				OnComplete.Invoke();
			});
		} else {
			pContain.transform.localPosition = new Vector3 (pContain.transform.localPosition.x, posYContain, pContain.transform.localPosition.z);
			pContain.transform.DOLocalMoveY(posYContain + Screen.height * 0.8f, 1f).OnComplete (() => {
				if(curEvent != null)curEvent.enabled = true;
				OnComplete.Invoke();
			});
		}
	}

	/// <summary>
	/// rannd is 0 to 99: values 0–4 (5 %) give 2 hints, 5–19 (15 %) give 1, and the rest give none
	/// and leave the box hidden.
	/// </summary>
	void SetAddHint()
    {
		int rannd = Random.Range (0, 100);
		int result = 0;

		if (rannd < 5) {
			result = 2;
		} else if (rannd < 20) {
			result = 1;
		} else {
			result = 0;
		}

		

		if (result > 0) {
			pHint.SetActive (true);
		} else {
			pHint.SetActive (false);
			return;
		}


		// Adds the bonus to the current hint count and saves it at once.
		CSingleton<CGameManager>.Instance.CurHint += result;
		CSingleton<CDataManager>.Instance.SetCurHint (CSingleton<CGameManager>.Instance.CurHint);
		lblHint.text = result.ToString ();

		imgIconHint.transform.localScale = Vector3.one * 0.6f;
		imgIconHint.gameObject.SetActive (true);

		// The icon grows from 0.6 to full size over 1 s, plays the lucky sound, then shakes for 4
		// s.
		Sequence mySequence = DOTween.Sequence();

		mySequence.Append (imgIconHint.transform.DOScale (Vector3.one, 1f));

		mySequence.AppendCallback (() => {
			CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Lucky);
		});
			
		mySequence.Append (imgIconHint.transform.DOShakeRotation (4f, 20f, 8, 50f));
	}

	void AddImageShare(Texture2D tex)
    {
		if (tex != null) {
			// The sprite takes a rectangle the size of the screen from the texture, so tex is
			// expected to be at least Screen.width by Screen.height.
			imgShare.sprite = Sprite.Create (tex, new Rect(0,0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f), 100);


			Transform containNew = imgShare.transform.parent;
			// Scales the screen to the parent's height minus 2 while keeping its aspect ratio. For
			// example, a parent height of 402 on a 1080×1920 screen gives a rate of 0.2083 and a
			// 225×400 image. The share button is then 229 wide.
			float rateNew = (containNew.GetComponent<RectTransform> ().sizeDelta.y - 2f) / Screen.height;
			imgShare.GetComponent<RectTransform>().sizeDelta = new Vector2 (rateNew * Screen.width, containNew.GetComponent<RectTransform>().sizeDelta.y - 2f);
			btnShare.GetComponent<RectTransform> ().sizeDelta = new Vector2 (rateNew * Screen.width + 4f, btnShare.GetComponent<RectTransform> ().sizeDelta.y);

		}
	}
}
