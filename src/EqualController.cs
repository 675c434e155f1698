/*
 * Holds the two lines of an equals sign: on Start it marks both as present, and for Add puzzles it
 * locks them. It counts missing lines and reports a fixed minimum width of 190.
 */
using UnityEngine;
using UnityEngine.UI;

public class EqualController : MonoBehaviour {

	public GameObject imgUp;
	public GameObject imgDown;
	// Use this for initialization
	void Start () {
		imgUp.GetComponent<LineController>().CreateState(true);
		imgDown.GetComponent<LineController>().CreateState(true);
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void SetState(ConditionType type) {
		switch(type) {
		case ConditionType.Add:
			imgUp.GetComponent<LineController>().IsInteractable(false); imgDown.GetComponent<LineController>().IsInteractable(false);break;
		case ConditionType.Remove:
			imgUp.GetComponent<LineController>().IsInteractable(true); imgDown.GetComponent<LineController>().IsInteractable(true);	break;
		// Move leaves interactability as it is.
		case ConditionType.Move:
			break;
		}
	}
	/// <summary>
	/// Counts direct children whose LineController is not Active; IsCorrect needs both lines
	/// active.
	/// </summary>
	public int GetNumRemove() {
		int c = 0;
		foreach(Transform child in transform)
		{
			if(child.GetComponent<LineController>()) {
				if(!child.GetComponent<LineController>().Active) c++;
			}
		}
		return c;
	}
	public bool IsCorrect() {
		if(!imgUp.GetComponent<LineController>().Active || !imgDown.GetComponent<LineController>().Active) return false;
		return true;
	}
	public float GetMinWidth() {
		GetComponent<LayoutElement>().minWidth = 190;
		return GetComponent<LayoutElement>().minWidth;
	}
}
