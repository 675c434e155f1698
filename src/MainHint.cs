/*
 * Shows the hint popup for the current level. Init saves the hint count, brings the panel to the
 * front and plays a scale-in while input is off. It then builds a puzzle prefab matching the
 * level's type and asks that prefab's PuzzleController to draw the hint. A hint already built for
 * the same level is kept instead of being rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MainHint : MonoBehaviour {

	public Button btnOke;

	/// <summary>
	/// Level whose hint is currently built under pContain, compared on each Init.
	/// </summary>
	int hintLevel = 0;

	public GameObject square;
	public GameObject equation;
	public GameObject triangle;

	public GameObject pContain;
	public GameObject pBG;

	// Use this for initialization
	void Awake () {

		// Sets a fixed object name at runtime, so a lookup by name finds this panel whatever its
		// prefab is called.
		name = "NAME_HINT_PANEL";

		btnOke.onClick.AddListener(() =>
        {
			OnButtonOke();
        });
	}

	public void Init()
    {
		
		// Persists the game manager's current hint count through the data manager on every open.
		CSingleton<CDataManager>.Instance.SetCurHint (CSingleton<CGameManager>.Instance.CurHint);

		transform.SetAsLastSibling();
		AnimationShow ();

		if (pContain.transform.childCount > 0)
        {
			// A hint already exists for this level, so it is kept as it is; the scale-in has
			// already started.
			if (hintLevel == CSingleton<CGameManager>.Instance.CurLevel) return;

            foreach (Transform child in pContain.transform)
            {
				Destroy(child.gameObject);
            }
        }


		
		DetailModel mData = CSingleton<CDataManager>.Instance.GetDetailLevelByIndex(CSingleton<CGameManager>.Instance.CurLevel);
		if (mData == null) return;
		GameObject curObj = null;

		// The level's type string picks the prefab. Any other value leaves curObj null, so Init
		// returns with pContain empty and hintLevel unchanged.
		if (mData.type == "square")
        {
			curObj = Instantiate (square);
		}else if(mData.type == "equation")
        {
			curObj = Instantiate (equation);
		}else if(mData.type == "triangle")
        {
			curObj = Instantiate (triangle);
		}

		if (curObj == null) return;

		// Recorded only once a prefab exists, so a failed build is retried on the next open.
		hintLevel = CSingleton<CGameManager>.Instance.CurLevel;

		curObj.transform.parent = pContain.transform;
		curObj.transform.localScale = Vector3.one;
		curObj.transform.localPosition = Vector3.zero;
		curObj.GetComponent<PuzzleController> ().DrawHint (mData);
	}

	void OnButtonOke()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);
		gameObject.SetActive (false);
	}

	void AnimationShow()
    {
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

		pBG.transform.localScale = Vector3.one * 0.9f;
		pBG.transform.DOScale (Vector3.one, 0.5f).OnComplete (() => {
			if(curEvent != null)curEvent.enabled = true;
		});
	}
}
