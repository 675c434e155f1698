/*
 * Models one digit made from the seven line objects held in the p* fields, and converts between a
 * digit value and the state of those lines. SetNumber writes a digit by calling CreateState on
 * every LineController child. GetNumber reads the digit back from the lines' Active flags, while
 * GetNumberByCode reads it from their Code strings. SetCondition locks lines through
 * IsInteractable(false) according to the condition type. GetNumAdd, GetNumRemove and the GetCan*
 * lists look only at direct children that carry a LineController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NumberController : MonoBehaviour
{
	/// <summary>
	/// Each of these must hold an object with a LineController, because every method that names
	/// them calls GetComponent&lt;LineController&gt;() on it with no null check.
	/// </summary>
	public GameObject pTop, pLeftTop, pRightTop, pCenter, pLeftBot, pRightBot, pBot;

	int num = -1;

	public void SetNumber (int num)
	{
		this.num = num;

		// Every direct child with a LineController first gets CreateState(true), so the switch
		// below only lists the lines the digit leaves out. Without this reset, lines given
		// CreateState(false) for an earlier digit would keep that state.
		foreach (Transform pChild in transform) {
			if (pChild.GetComponent<LineController> ()) {
				pChild.GetComponent<LineController> ().CreateState (true);
			}
		}

		// Each case lists the lines that get CreateState(false), matching the false flags in the
		// IsNumberN patterns. For example, 1 leaves only pRightTop and pRightBot at true, and 8
		// changes none. Any value outside 0 to 9 reaches default and leaves every line at true.
		switch (num) {
			case 0:
				pCenter.GetComponent<LineController> ().CreateState (false);
				break;
			case 1:
				pCenter.GetComponent<LineController> ().CreateState (false);
				pTop.GetComponent<LineController> ().CreateState (false);
				pBot.GetComponent<LineController> ().CreateState (false);
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				pLeftTop.GetComponent<LineController> ().CreateState (false);
				break;
			case 2:
				pLeftTop.GetComponent<LineController> ().CreateState (false);
				pRightBot.GetComponent<LineController> ().CreateState (false);
				break;
			case 3:
				pLeftTop.GetComponent<LineController> ().CreateState (false);
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				break;
			case 4:
				pTop.GetComponent<LineController> ().CreateState (false);
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				pBot.GetComponent<LineController> ().CreateState (false);
				break;
			case 5:
				pRightTop.GetComponent<LineController> ().CreateState (false);
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				break;
			case 6:
				pRightTop.GetComponent<LineController> ().CreateState (false);
				break;
			case 7:
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				pLeftTop.GetComponent<LineController> ().CreateState (false);
				pCenter.GetComponent<LineController> ().CreateState (false);
				pBot.GetComponent<LineController> ().CreateState (false);
				break;
			case 8:
				break;
			case 9:
				pLeftBot.GetComponent<LineController> ().CreateState (false);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Under Add, lines that are already Active are locked, so only inactive ones stay
	/// interactable. Under Remove the inactive ones are locked instead. Move changes nothing here.
	/// </summary>
	public void SetCondition (ConditionType type)
	{
		if (type == ConditionType.Add) {
			foreach (Transform pChild in transform) {
				if (pChild.GetComponent<LineController> () && pChild.GetComponent<LineController>().Active) {
					pChild.GetComponent<LineController> ().IsInteractable (false);
				}
			}
		} else if (type == ConditionType.Remove) {
			foreach (Transform pChild in transform) {
				if (pChild.GetComponent<LineController> () && !pChild.GetComponent<LineController>().Active) {
					pChild.GetComponent<LineController> ().IsInteractable (false);
				}
			}
		}else if (type == ConditionType.Move) {

		}
	}

	/// <summary>
	/// Shows num, waits one second, then starts a fresh coroutine with num + 1. Anything above 9
	/// wraps to 0, so after 9 the next call receives 10 and shows 0. There is no stop condition, so
	/// the cycle repeats for as long as the coroutine runs.
	/// </summary>
	IEnumerator CounterNumber (int num)
	{
		if (num > 9) {
			num = 0;
		}

		SetNumber (num);

		yield return new WaitForSeconds (1f);

		num ++;

		StartCoroutine (CounterNumber (num));
	}

	/// <summary>
	/// Tries the ten patterns in turn. Each IsNumberN requires all seven Active flags to match
	/// exactly, and no two patterns are the same, so at most one can succeed and the order does not
	/// change the result. Any other combination, such as every line inactive, gives -1.
	/// </summary>
	public int GetNumber ()
	{
		if (IsNumber0 ()) {
			return 0;
		}

		if (IsNumber1 ()) {
			return 1;
		}

		if (IsNumber2 ()) {
			return 2;
		}

		if (IsNumber3 ()) {
			return 3;
		}

		if (IsNumber4 ()) {
			return 4;
		}

		if (IsNumber5 ()) {
			return 5;
		}

		if (IsNumber6 ()) {
			return 6;
		}

		if (IsNumber7 ()) {
			return 7;
		}

		if (IsNumber8 ()) {
			return 8;
		}

		if (IsNumber9 ()) {
			return 9;
		}

		return -1;
	}

	/// <summary>
	/// Pattern for 0: every line Active except pCenter.
	/// </summary>
	bool IsNumber0 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == true
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == false && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Pattern for 1: only pRightTop and pRightBot are Active.
	/// </summary>
	bool IsNumber1 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == false && pTop.GetComponent<LineController> ().Active == false
		    && pCenter.GetComponent<LineController> ().Active == false && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == false
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber2 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == true
		    && pLeftTop.GetComponent<LineController> ().Active == false && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == false
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber3 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == false && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber4 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == false
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == false
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber5 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == false && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber6 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == true
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == false && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	bool IsNumber7 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == false && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == false && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == false
		    ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Pattern for 8: all seven lines Active.
	/// </summary>
	bool IsNumber8 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == true
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Pattern for 9: every line Active except pLeftBot.
	/// </summary>
	bool IsNumber9 ()
	{
		if (pLeftBot.GetComponent<LineController> ().Active == false
		    && pLeftTop.GetComponent<LineController> ().Active == true && pTop.GetComponent<LineController> ().Active == true
		    && pCenter.GetComponent<LineController> ().Active == true && pRightBot.GetComponent<LineController> ().Active == true
		    && pRightTop.GetComponent<LineController> ().Active == true && pBot.GetComponent<LineController> ().Active == true
		    ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Counts lines that are Active now but have FirstAct false, skipping any line whose
	/// IsInteractable() returns false. For example, if two lines went from FirstAct false to Active
	/// true and one of them has been locked, the result is 1.
	/// </summary>
	public int GetNumAdd ()
	{
		int number = 0;

		LineController pChild;

		foreach (Transform trans in transform) {
			pChild = trans.GetComponent<LineController> ();
			if (pChild) {
                if (!pChild.IsInteractable())
                {
                    continue;
                }
				if (!pChild.FirstAct && pChild.Active) {
					number ++;
				}
			}
		}

		return number;
	}

	/// <summary>
	/// Counterpart of GetNumAdd: counts interactable lines that have FirstAct true and are no
	/// longer Active.
	/// </summary>
	public int GetNumRemove ()
	{
		int number = 0;

		LineController pChild;

		foreach (Transform trans in transform) {
			pChild = trans.GetComponent<LineController> ();
			if (pChild) {
                if (!pChild.IsInteractable())
                {
                    continue;
                }
                if (pChild.FirstAct && !pChild.Active) {
					number ++;
				}
			}
		}

		return number;
	}

	/// <summary>
	/// Collects direct children whose own activeSelf flag is set and whose IsCanRemoveByCode()
	/// returns true. activeSelf ignores whether a parent is inactive. When nothing qualifies, the
	/// result is an empty list rather than null.
	/// </summary>
	public List<LineController> GetCanRemoveLines ()
	{
		List<LineController> canRemoveLines = new List<LineController> ();

		foreach (Transform trans in transform) {
			if (trans.gameObject.activeSelf && trans.GetComponent<LineController> () && trans.GetComponent<LineController> ().IsCanRemoveByCode ()) {
				canRemoveLines.Add (trans.GetComponent<LineController> ());
			}
		}

		return canRemoveLines;
	}

	/// <summary>
	/// Same filter as GetCanRemoveLines, but with IsCanAddByCode().
	/// </summary>
	public List<LineController> GetCanAddLines ()
	{
		List<LineController> canAddLines = new List<LineController> ();

		foreach (Transform trans in transform) {
			if (trans.gameObject.activeSelf && trans.GetComponent<LineController> () && trans.GetComponent<LineController> ().IsCanAddByCode ()) {
				canAddLines.Add (trans.GetComponent<LineController> ());
			}
		}

		return canAddLines;
	}

	/// <summary>
	/// Same filter again, but with IsCanAddMoveByCode().
	/// </summary>
	public List<LineController> GetCanAddMoveLines ()
	{
		List<LineController> canAddLines = new List<LineController> ();

		foreach (Transform trans in transform) {
			if (trans.gameObject.activeSelf && trans.GetComponent<LineController> () && trans.GetComponent<LineController> ().IsCanAddMoveByCode ()) {
				canAddLines.Add (trans.GetComponent<LineController> ());
			}
		}

		return canAddLines;
	}

	/// <summary>
	/// Joins each line's Code in the fixed order pTop, pLeftTop, pRightTop, pCenter, pLeftBot,
	/// pRightBot, pBot. The string patterns in GetNumberByCode depend on this order, so reordering
	/// the terms breaks every match.
	/// </summary>
	public string GetCode ()
	{
		return pTop.GetComponent<LineController>().Code + pLeftTop.GetComponent<LineController>().Code
			+ pRightTop.GetComponent<LineController>().Code + pCenter.GetComponent<LineController>().Code
			+ pLeftBot.GetComponent<LineController>().Code + pRightBot.GetComponent<LineController>().Code
			+ pBot.GetComponent<LineController>().Code;
	}
	
	/// <summary>
	/// Matches GetCode() against one string per digit, where position i of a pattern is the i-th
	/// line in GetCode's order. So "0010010" means only pRightTop and pRightBot carry "1", which
	/// gives 1. Unlike GetNumber, an all-"0" code also counts as 0. Any string not listed,
	/// including one of another length, gives -1.
	/// </summary>
	public int GetNumberByCode ()
	{
		string currCode = GetCode();

		if (currCode == "1110111" || currCode == "0000000") { //0
			return 0;
		}

		if (currCode == "0010010") { //1
			return 1;
		}

		if (currCode == "1011101") { //2
			return 2;
		}

		if (currCode == "1011011") { //3
			return 3;
		}

		if (currCode == "0111010") { //4
			return 4;
		}

		if (currCode == "1101011") { //5
			return 5;
		}

		if (currCode == "1101111"){ //6
			return 6;
		}

		if (currCode == "1010010") { //7
			return 7;
		}

		if (currCode == "1111111") { //8
			return 8;
		}

		if (currCode == "1111011") { //9
			return 9;
		}

		return -1;
	}
}
