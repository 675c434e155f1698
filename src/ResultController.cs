/*
 * Combines one or two NumberController digits, numX and an optional numY, into a single value and
 * forwards per-digit operations to them. When reading, numX is the tens digit and numY the units
 * digit. A null numY marks a single-digit result, which SetNumber sets up by destroying numY for
 * one-character input. SetCondition and the line lists just repeat or join the per-digit results,
 * with numX first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResultController : MonoBehaviour
{
	public GameObject numX = null, numY = null;

	/// <summary>
	/// If either digit reads -1, the whole value is -1; otherwise numX 4 and numY 7 give 4 * 10 + 7
	/// = 47. numX must be assigned in every case.
	/// </summary>
	public int GetNumber ()
	{
		if (numY != null) {
			if (numX.GetComponent<NumberController> ().GetNumber () == -1
			    || numY.GetComponent<NumberController> ().GetNumber () == -1) {
				return -1;
			}

			return numX.GetComponent<NumberController> ().GetNumber () * 10 + numY.GetComponent<NumberController> ().GetNumber ();
		} else {
			if (numX.GetComponent<NumberController> ().GetNumber () == -1) {
				return -1;
			}

			return numX.GetComponent<NumberController> ().GetNumber ();
		}
	}

	/// <summary>
	/// Same combination as GetNumber, but each digit is read from its line codes through
	/// NumberController.GetNumberByCode.
	/// </summary>
	public int GetNumberByCode ()
	{
		if (numY != null) {
			if (numX.GetComponent<NumberController> ().GetNumberByCode () == -1
			    || numY.GetComponent<NumberController> ().GetNumberByCode () == -1) {
				return -1;
			}

			return numX.GetComponent<NumberController> ().GetNumberByCode () * 10 + numY.GetComponent<NumberController> ().GetNumberByCode ();
		} else {
			if (numX.GetComponent<NumberController> ().GetNumberByCode () == -1) {
				return -1;
			}

			return numX.GetComponent<NumberController> ().GetNumberByCode ();
		}
	}

	/// <summary>
	/// Only the first two characters are read: "35" sets 3 and 5, and "352" also sets 3 and 5. A
	/// one-character string destroys numY at once and clears the field, so every method then treats
	/// this result as one digit and a later two-character call has no numY to set. Empty input, or
	/// a character int.Parse cannot read as a number, makes Substring or int.Parse throw.
	/// </summary>
	public void SetNumber (string num)
	{
		int number = 0;

		if (num.Length < 2) {
			number = int.Parse (num.Substring (0, 1));
			numX.GetComponent<NumberController> ().SetNumber (number);
			DestroyImmediate (numY);
			numY = null;
		} else {
			number = int.Parse (num.Substring (0, 1));
			numX.GetComponent<NumberController> ().SetNumber (number);

			number = int.Parse (num.Substring (1, 1));
			numY.GetComponent<NumberController> ().SetNumber (number);
		}
	}

	public void SetCondition (ConditionType type)
	{
		numX.GetComponent<NumberController> ().SetCondition (type);

		if (numY != null) {
			numY.GetComponent<NumberController> ().SetCondition (type);
		}
	}

	/// <summary>
	/// Stores and returns 220 per child plus a 20 gap between children: two children give 440 + 20
	/// = 460, and one gives 220.
	/// </summary>
	public float GetMinWidth ()
	{
		GetComponent<LayoutElement>().minWidth = 220 * transform.childCount + (transform.childCount - 1) * 20;
		
		return GetComponent<LayoutElement>().minWidth;
	}

	/// <summary>
	/// numX's lines come first, then numY's when it exists. The two add lists below keep the same
	/// order.
	/// </summary>
	public List<LineController> GetCanRemoveLines ()
	{
		List<LineController> canRemoveLines = new List<LineController> ();

		List<LineController> canNumX = numX.GetComponent<NumberController>().GetCanRemoveLines();

		canRemoveLines.AddRange (canNumX);

		if (numY != null) {
			List<LineController> canNumY = numY.GetComponent<NumberController>().GetCanRemoveLines();
			
			canRemoveLines.AddRange (canNumY);
		}

		return canRemoveLines;
	}

	public List<LineController> GetCanAddLines ()
	{
		List<LineController> canAddLines = new List<LineController> ();

		List<LineController> canNumX = numX.GetComponent<NumberController>().GetCanAddLines();
		
		canAddLines.AddRange (canNumX);
		
		if (numY != null) {
			List<LineController> canNumY = numY.GetComponent<NumberController>().GetCanAddLines();
			
			canAddLines.AddRange (canNumY);
            
		}

		return canAddLines;
	}

	public List<LineController> GetCanAddMoveLines ()
	{
		List<LineController> canAddLines = new List<LineController> ();

		List<LineController> canNumX = numX.GetComponent<NumberController>().GetCanAddMoveLines();
		
		canAddLines.AddRange (canNumX);
		
		if (numY != null) {
			List<LineController> canNumY = numY.GetComponent<NumberController>().GetCanAddMoveLines();
			
			canAddLines.AddRange (canNumY);
		}

		return canAddLines;
	}
}
