/*
 * Keeps a tray of spare match images in two rows of five and a counter of spares held. AddALine
 * reuses a hidden image before instantiating one, and RemoveALine hides one from pRow2 before
 * pRow1; both move numLine, which GetNumLine reports apart from the shown-image count.
 */
using UnityEngine;

public class StockController : MonoBehaviour
{
	public GameObject imgMatch;
	public GameObject pRow1;
	public GameObject pRow2;
	public GameObject pSContainer;
	private int numLine;


	void Awake ()
	{
		
		name = "STOCK_CONTROLLER";
	}


	public void AddLines (int num)
	{
		// Zeroes the counter without hiding images already shown; Reset does that.
		numLine = 0;
		for (int i = 0; i < num; i++) {
			AddALine ();
		}
	}

	/// <summary>
	/// Raises the click line event.
	/// </summary>
	/// <param name="isAdd">If set to <c>true</c> is add.</param>
	public void OnClickLine (bool isAdd)
	{
		// isAdd true means a match went onto the board, so the tray loses one.
		if (isAdd) {
			RemoveALine ();
		} else {
			AddALine ();
		}
	}

	private void AddALine ()
	{
		numLine++;

		GameObject ob = GetHideLineOnStock ();
		if (ob == null) {
			ob = Instantiate (imgMatch);
			// New images fill pRow1 until it has five children, then go to pRow2.
			if (pRow1.transform.childCount < 5) {
				ob.transform.parent = pRow1.transform;
			} else {
				ob.transform.parent = pRow2.transform;
			}
			ob.transform.localScale = Vector3.one;
		}

		ob.SetActive (true);
	}

	private void RemoveALine ()
	{
		// The counter never drops below zero; with none left nothing changes.
		if (numLine <= 0) {
			return;
		}
		numLine--;

		GameObject ob = GetVisibleLineOnStock ();
		if (ob != null) {
			ob.SetActive (false);
		}
	}

	public int GetNumLine ()
	{
		return numLine;
	}


	private void HideAllLine ()
	{
		foreach (Transform item in pRow1.transform) {
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive (false);
			}
		}
		foreach (Transform item in pRow2.transform) {
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive (false);
			}
		}
	}


	private GameObject GetHideLine (Transform row)
	{
		
		int count = 0;
		foreach (Transform item in row) {
			count++;
			// Only the first five children of a row are searched.
			if (count > 5)
				return null;
			if (!item.gameObject.activeSelf) {
				return item.gameObject;
			}
		}
		return null;
	}

	private GameObject GetHideLineOnStock ()
	{
		GameObject ob = null;
		ob = GetHideLine (pRow1.transform);
		if (ob == null) {
			return GetHideLine (pRow2.transform);
		} else {
			return ob;
		}
	}

	private GameObject GetVisibleLine (Transform row)
	{
		
		int count = 0;
		foreach (Transform item in row) {
			count++;
			if (count > 5)
				return null;
			if (item.gameObject.activeSelf) {
				return item.gameObject;
			}
		}
		return null;
	}

	private GameObject GetVisibleLineOnStock ()
	{
		GameObject ob = null;
		ob = GetVisibleLine (pRow2.transform);
		if (ob == null) {
			return GetVisibleLine (pRow1.transform);
		} else {
			return ob;
		}
	}

	/// <summary>
	/// Hidden images stay as children for AddALine to reuse.
	/// </summary>
	public void Reset ()
	{		
		HideAllLine ();
		numLine = 0;
	}

	public int GetNumVisibleLines ()
	{
		int count = 0;
		foreach (Transform item in pRow1.transform) {
			if (item.gameObject.activeSelf) {
				count++;
			}
		}
		foreach (Transform item in pRow2.transform) {
			if (item.gameObject.activeSelf) {
				count++;
			}
		}
		return count;
	}
}
