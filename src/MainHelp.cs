/*
 * Shows a popup list of help entries. Each Init plays a short scale-in while scene input is off,
 * hides every existing row, then fills one row per entry from a pool of children under pContent.
 * The OK button plays a click, hides the rows and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MainHelp : MonoBehaviour {

	public GameObject itemHelp;
	public GameObject pContent;
	public GameObject pContain;

	public Button btnOke;

	// Use this for initialization
	void Awake () {
		btnOke.onClick.AddListener(() =>{
			OnButtonOke();
		});
	}

	void OnButtonOke()
    {
		CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Button);
		HideAllItems ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Rows are hidden first so that rows left over from a longer earlier list do not stay visible.
	/// </summary>
	public void Init (List<ItemHelpModel> data) {

		AnimationShow ();

		HideAllItems ();
		GameObject curObj = null;
		for (int idx = 0; idx < data.Count; idx++)
        {
			curObj = GetItemHelp ();
			if (curObj.GetComponent<ItemHelp> ()) {
				curObj.GetComponent<ItemHelp> ().Init (data [idx]);
			}
		}

	}

	/// <summary>
	/// Reuses the first inactive child of pContent before creating a new one, so the pool only
	/// grows when a list is longer than any shown before.
	/// </summary>
	GameObject GetItemHelp()
    {
		foreach (Transform child in pContent.transform)
        {
			if (!child.gameObject.activeSelf)
            {
				child.gameObject.SetActive (true);
				return child.gameObject;
			}
        }

		GameObject itemHelpTmp = Instantiate (itemHelp);
		// Setting parent this way keeps the world transform, so scale and position are reset
		// afterwards to sit the row at the canvas's local scale.
		itemHelpTmp.transform.parent = pContent.transform;
		itemHelpTmp.transform.localScale = Vector3.one;
		itemHelpTmp.transform.localPosition = Vector3.zero;

		return itemHelpTmp;
	}

	void HideAllItems()
    {
		foreach (Transform child in pContent.transform)
        {
			if (child.gameObject.activeSelf)
            {
				child.gameObject.SetActive (false);
			}
        }
    }

	/// <summary>
	/// Scene input is disabled while pContain scales from 0.9 to 1 over 0.5 s, and is enabled again
	/// in the tween's completion callback.
	/// </summary>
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



		pContain.transform.localScale = Vector3.one * 0.9f;
		pContain.transform.DOScale (Vector3.one, 0.5f).OnComplete (() => {
			if(curEvent != null)curEvent.enabled = true;
		});
	}

		
}
