/*
 * Lays out a grid of match lines from parsed level data and judges whether the lit lines form the
 * required squares. LoadData and DrawHint fill two arrays, vertical lines lineCols and horizontal
 * lines lineRows, with one prefab instance per grid edge, spaced 180 units apart around the
 * centre. Square counting walks every top-left vertex and side length and collects the lines of
 * complete squares into listLineOke. The part-of-square checks read that list, so a counter must
 * run before them. The ByCode twins repeat the count on each line's Code rather than its Active
 * flag, so the hint search can try removals and additions through RemoveByCode and AddByCode and
 * undo them on backtrack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SquareController : PuzzleController
{
	/// <summary>
	/// Instantiated once per grid edge; IsPartOfSquare and GetLineAlone read LineSquare from every
	/// child, so each instance is expected to carry one.
	/// </summary>
	public GameObject linePrefab;

	// control line vertical
	private GameObject[,] lineCols;

	// control line horizontal
	private GameObject[,] lineRows;
	/// <summary>
	/// Lines of at least one complete square from the last CounterSquare or CounterSquareByCode
	/// call; each clears it first, and entries are unique by Row, Col and IsRow.
	/// </summary>
	private List<GameObject> listLineOke = new List<GameObject> ();

	public override void Awake ()
	{
		base.Awake ();
	}

	public override void Start ()
	{
		base.Start ();
	}

	public override void Update ()
	{
		base.Update ();
	}

	public override void LoadData (DetailModel detail)
	{
		base.LoadData (detail);

		//create chess (row && col)
		MapSquareParse mapSquare = new MapSquareParse (detail.expression, detail.matrix);
		// Horizontal lines get one extra row and vertical lines one extra column: a 2 by 2 grid
		// has 3 by 2 horizontal and 2 by 3 vertical lines, twelve in all.
		lineRows = new GameObject[mapSquare.numRow + 1, mapSquare.numCol];
		lineCols = new GameObject[mapSquare.numRow, mapSquare.numCol + 1];
		Vector2 pos = Vector2.zero;
		for (int i = 0; i < lineCols.GetLength (0); i++) {
			for (int j = 0; j < lineCols.GetLength (1); j++) {
				lineCols [i, j] = Instantiate (linePrefab);
				lineCols [i, j].transform.parent = transform;
				lineCols [i, j].transform.localScale = Vector3.one;

				// Centres the grid: for 2 rows and 2 columns, x runs -180, 0, 180 and y runs 90,
				// -90.
				pos = new Vector2 (180 * j - 180 * (lineCols.GetLength (1) - 1) * 0.5f, -180 * i + 180f * (lineCols.GetLength (0) - lineCols.GetLength (0) * 0.5f - 0.5f));
				if (lineCols [i, j].GetComponent<LineSquare> ()) {
					lineCols [i, j].GetComponent<LineSquare> ().SetData (pos, i, j, false, mapSquare.cols [i, j]);
				}
			}
		}


		for (int i = 0; i < lineRows.GetLength (0); i++) {
			for (int j = 0; j < lineRows.GetLength (1); j++) {
				lineRows [i, j] = Instantiate (linePrefab);
				lineRows [i, j].transform.parent = transform;
				lineRows [i, j].transform.localScale = Vector3.one;

				// Horizontal lines sit half a cell across from the vertical ones: for the same 2
				// by 2 grid x is -90 and 90, y is 180, 0 and -180.
				pos = new Vector2 (180f * (j + 0.5f) - 180 * lineRows.GetLength (1) * 0.5f, -180f * (i - 0.5f) + 180f * (lineRows.GetLength (0) * 0.5f - 1f));
				if (lineRows [i, j].GetComponent<LineSquare> ()) {
					lineRows [i, j].GetComponent<LineSquare> ().SetData (pos, i, j, true, mapSquare.rows [i, j]);
				}
			}
		}


		// Adds 100 units of margin around the cells; 3 rows give a height of 640.
		float width = mapSquare.numCol * 180 + 100;
		float height = mapSquare.numRow * 180 + 100;

		if (GetComponent<Image> ()) {
			GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		}

		// Taller grids are shrunk to 480: for height 640 the ratio is 0.75 and each line's touch
		// area becomes 1.4 / 0.75, about 1.87, offsetting the smaller scale.
		if (height > 480f) {
			float ratio = 480f / height;
			transform.localScale = Vector3.one * ratio;
			LineController[] lines = GetComponentsInChildren<LineController> ();
			foreach (LineController lc in lines) {
				lc.SetAreaTouch (1.4f / ratio);
			}
		}

		LineController lineController = null;

		// Remove puzzles let only lit lines be tapped, Add puzzles only unlit ones; Move leaves
		// interactability untouched here.
		foreach (GameObject obLine in lineCols) {
			lineController = obLine.GetComponent<LineController> ();
			if (lineController != null) {
				if (Condition.type == ConditionType.Remove) {
					lineController.IsInteractable (lineController.Active);
				} else if (Condition.type == ConditionType.Add) {					
					lineController.IsInteractable (!lineController.Active);
				} else {					
					//Move
				}
			}
		}

		//row
		foreach (GameObject obLine in lineRows) {
			lineController = obLine.GetComponent<LineController> ();
			if (lineController != null) {
				if (Condition.type == ConditionType.Remove) {
					lineController.IsInteractable (lineController.Active);
				} else if (Condition.type == ConditionType.Add) {					
					lineController.IsInteractable (!lineController.Active);
				} else {					
					//Move
				}
			}
		}



	}

	// check condition win
	public override bool CheckEqual ()
	{
		// CounterSquare runs first because it refills listLineOke for IsPartOfSquare. A win needs
		// every lit line in some square, a single side length when isEqual, and exactly
		// Condition.num2 squares.
		List<int> checks = CounterSquare ();
		if (!IsPartOfSquare ()) {
			return false;
		}
		if (Condition.isEqual && !CheckSameSize (checks)) {
			return false;
		}
		if (GetSumSquare (checks) != Condition.num2) {
			return false;
		}

		return true;
	}

	// Get the lines around the square at (row, col) with side delta
	private List<GameObject> GetSquareLines (int row, int col, int delta)
	{
		// Square with top-left vertex (row, col) and side delta yields 4 * delta lines; for delta
		// 2 at (0, 0) that is lineCols [0..1, 0] and [0..1, 2], lineRows [0, 0..1] and [2, 0..1].
		List<GameObject> listLine = new List<GameObject> ();
		for (int i = 0; i < delta; i++) {
			listLine.Add (lineCols [row + i, col]);
			listLine.Add (lineCols [row + i, col + delta]);

			listLine.Add (lineRows [row, col + i]);
			listLine.Add (lineRows [row + delta, col + i]);
		}

		return listLine;
	}

	private List<GameObject> GetSquareLinesByCode (int row, int col, int delta)
	{
		List<GameObject> listLine = new List<GameObject> ();
		for (int i = 0; i < delta; i++) {			
			listLine.Add (lineCols [row + i, col]);
			listLine.Add (lineCols [row + i, col + delta]);

			listLine.Add (lineRows [row, col + i]);
			listLine.Add (lineRows [row + delta, col + i]);
		}

		return listLine;
	}

	/// <summary>
	/// A square counts only when every side has a LineSquare that is lit; an empty list gives true.
	/// </summary>
	private bool IsFilledLines (List<GameObject> listOb)
	{
		foreach (GameObject line in listOb) {
			if (!line.GetComponent<LineSquare> ()) {
				return false;
			}
			if (!line.GetComponent<LineSquare> ().Active) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// A side counts as present only when its Code is "1", whatever its Active flag.
	/// </summary>
	private bool IsFilledLinesByCode (List<GameObject> listOb)
	{
		foreach (GameObject line in listOb) {
			if (!line.GetComponent<LineSquare> ()) {
				return false;
			}
			if (line.GetComponent<LineSquare> ().Code != "1") {
				return false;
			}
		}

		return true;
	}

	private List<int> CounterSquare ()
	{
		List<int> result = new List<int> ();
		// Side lengths past numCol get no corner positions in the loops below and just add a 0.
		int minL = Mathf.Min (lineCols.GetLength (0), lineCols.GetLength (1));
		int num = 0;
		List<GameObject> listTemp = new List<GameObject> ();
		listLineOke.Clear ();
		// result [delta - 1] is the number of complete squares of side delta; a fully lit 2 by 2
		// grid gives [4, 1].
		for (int delta = 1; delta <= minL; delta++) {
			num = 0;
			// i and j are the top-left vertex; the bounds keep row i + delta and column j + delta
			// inside the arrays.
			for (int i = 0; i <= lineCols.GetLength (0) - delta; i++) {
				for (int j = 0; j < lineCols.GetLength (1) - delta; j++) {
					// A square whose top-left vertical line is unlit cannot be complete, so its
					// lines are not fetched.
					if (lineCols [i, j].GetComponent<LineSquare> () && !lineCols [i, j].GetComponent<LineSquare> ().Active) {
						continue;
					}
					listTemp.Clear ();
					listTemp = GetSquareLines (i, j, delta);
					if (IsFilledLines (listTemp)) {
						// Lines shared by overlapping squares are stored once.
						SetListLineOke (listTemp);
						num++;
					}
				}
			}

			result.Add (num);
		}
		return result;
	}

	private List<int> CounterSquareByCode ()
	{
		// Mirrors CounterSquare on Code values so the hint search can test a tentative layout; it
		// also overwrites listLineOke.
		List<int> result = new List<int> ();
		int minL = Mathf.Min (lineCols.GetLength (0), lineCols.GetLength (1));
		int num = 0;
		List<GameObject> listTemp = new List<GameObject> ();
		listLineOke.Clear ();
		for (int delta = 1; delta <= minL; delta++) {
			num = 0;
			for (int i = 0; i <= lineCols.GetLength (0) - delta; i++) {
				for (int j = 0; j < lineCols.GetLength (1) - delta; j++) {
					if (lineCols [i, j].GetComponent<LineSquare> () && lineCols [i, j].GetComponent<LineSquare> ().Code != "1") {
						continue;
					}
					listTemp.Clear ();
					listTemp = GetSquareLinesByCode (i, j, delta);
					if (IsFilledLinesByCode (listTemp)) {
						SetListLineOkeByCode (listTemp);
						num++;
					}
				}
			}

			result.Add (num);
		}
		return result;
	}

	private int GetSumOfList (List<int> value)
	{
		int result = 0;
		foreach (int num in value) {
			result += num;
		}

		return result;
	}

	/// <summary>
	/// Each incoming line is compared with every stored one before being appended.
	/// </summary>
	private void SetListLineOke (List<GameObject> list)
	{
		bool isHaven = false;
		for (int i = 0; i < list.Count; i++) {
			isHaven = false;
			foreach (GameObject line in listLineOke) {
				if (IsEqualLine (list [i], line)) {
					isHaven = true;
					break;
				}
			}
			if (isHaven) {
				continue;
			} else {
				listLineOke.Add (list [i]);
			}
		}
	}

	private void SetListLineOkeByCode (List<GameObject> list)
	{
		bool isHaven = false;
		for (int i = 0; i < list.Count; i++) {
			isHaven = false;
			foreach (GameObject line in listLineOke) {
				if (IsEqualLineByCode (list [i], line)) {
					isHaven = true;
					break;
				}
			}
			if (isHaven) {
				continue;
			} else {
				listLineOke.Add (list [i]);
			}
		}
	}

	/// <summary>
	/// Lines match by grid coordinates and orientation, not object identity, so a vertical and a
	/// horizontal line with equal Row and Col stay distinct.
	/// </summary>
	private bool IsEqualLine (GameObject obA, GameObject obB)
	{
		if (obA.GetComponent<LineSquare> ().Row == obB.GetComponent<LineSquare> ().Row
		    && obA.GetComponent<LineSquare> ().Col == obB.GetComponent<LineSquare> ().Col
		    && obA.GetComponent<LineSquare> ().IsRow == obB.GetComponent<LineSquare> ().IsRow) {
			return true;
		} else {
			return false;
		}
	}

	private bool IsEqualLineByCode (GameObject obA, GameObject obB)
	{
		if (obA.GetComponent<LineSquare> ().Row == obB.GetComponent<LineSquare> ().Row
		    && obA.GetComponent<LineSquare> ().Col == obB.GetComponent<LineSquare> ().Col
		    && obA.GetComponent<LineSquare> ().IsRow == obB.GetComponent<LineSquare> ().IsRow) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Returns lit lines outside every complete square, based on listLineOke from the last count.
	/// </summary>
	private List<GameObject> GetLineAlone ()
	{
		List<GameObject> list = new List<GameObject> ();

		bool isHaven = false;
		foreach (Transform tLine in transform) {
			if (!tLine.GetComponent<LineSquare> ().Active) {
				continue;
			}
			isHaven = false;
			foreach (GameObject line in listLineOke) {
				if (IsEqualLine (line.gameObject, tLine.gameObject)) {
					isHaven = true;
					break;
				}
			}
			if (isHaven) {
				continue;
			} else {
				list.Add (tLine.gameObject);
			}
		}

		return list;
	}

	/// <summary>
	/// True when each lit child lies in listLineOke, and also when nothing is lit.
	/// </summary>
	private bool IsPartOfSquare ()
	{
		bool isHaven = false;
		foreach (Transform tLine in transform) {
			if (!tLine.GetComponent<LineSquare> ().Active) {
				continue;
			}
			isHaven = false;
			foreach (GameObject line in listLineOke) {
				if (IsEqualLine (line.gameObject, tLine.gameObject)) {
					isHaven = true;
					break;
				}
			}
			if (!isHaven) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Lines whose Code is "1" must each lie in the squares gathered by CounterSquareByCode.
	/// </summary>
	private bool IsPartOfSquareByCode ()
	{
		bool isHaven = false;
		foreach (Transform tLine in transform) {
			if (tLine.GetComponent<LineSquare> ().Code != "1") {
				continue;
			}
			isHaven = false;
			foreach (GameObject line in listLineOke) {
				if (IsEqualLineByCode (line.gameObject, tLine.gameObject)) {
					isHaven = true;
					break;
				}
			}
			if (!isHaven) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Counts how many side lengths have at least one square; more than one fails.
	/// </summary>
	private bool CheckSameSize (List<int> check)
	{
		int numSquareDifferent = 0;
		foreach (int num in check) {
			if (num > 0) {
				numSquareDifferent++;
			}
		}
		if (numSquareDifferent > 1) {
			return false;
		}
		return true;
	}

	private bool CheckSameSizeByCode (List<int> check)
	{
		int numSquareDifferent = 0;
		foreach (int num in check) {
			if (num > 0) {
				numSquareDifferent++;
			}
		}
		if (numSquareDifferent > 1) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Total over all sizes; [4, 1] gives 5.
	/// </summary>
	private int GetSumSquare (List<int> check)
	{
		int result = 0;
		foreach (int squareNum in check) {
			result += squareNum;
		}

		return result;
	}

	private int GetSumSquareByCode (List<int> check)
	{
		int result = 0;
		foreach (int squareNum in check) {
			result += squareNum;
		}

		return result;
	}

	// Check User add all line yet?
	public override bool CheckCondiAdd ()
	{
		// Stock at zero means every spare match has been placed.
		if (GetNumStock () != 0) {
			return false;
		}
		
		return true;
	}

	// Check user remove exactly this line 
	public override bool CheckCondiRemove ()
	{
		// In Remove puzzles the taken matches fill the stock, so its count must equal
		// Condition.num1.
		if (GetNumStock () != Condition.num1) {
			return false;
		} else {
			return true;
		}
	}

	// Check user if is move exactly is move condition
	public override bool CheckCondiMove ()
	{
		// A move must leave the stock empty and light exactly Condition.num1 interactable lines
		// whose FirstAct is false.
		if (GetNumStock () > 0) {
			return false;
		}
		if (GetNumAdd () == Condition.num1) {
			return true;
		} else {
			return false;
		}
	}

	private int GetNumAdd ()
	{
		int result = 0;
		// Children without LineSquare and non-interactable lines are ignored.
		foreach (Transform ctrl in transform) {
			if (ctrl.GetComponent<LineSquare> ()) {
				if (!ctrl.GetComponent<LineSquare> ().IsInteractable ()) {
					continue;
				}
				if (!ctrl.GetComponent<LineSquare> ().FirstAct && ctrl.GetComponent<LineSquare> ().Active) {
					result++;
				}
			}
		}
		return result;
	}

	public override List<ItemHelpModel> GetItemHelps ()
	{
		List<ItemHelpModel> list = new List<ItemHelpModel> ();

		// Counting first also refreshes listLineOke for the IsPartOfSquare item below.
		List<int> checks = CounterSquare ();

		int sumSquare = GetSumSquare (checks);

		string textSquare;
		// For num2 3 with two squares found this reads "Make 3 squares (You have 2)." and is
		// marked unmet.
		textSquare = "Make " + Condition.num2.ToString () + " square";
		if (Condition.num2 > 1) {
			textSquare += "s";
		}
		textSquare += " (You have " + sumSquare.ToString () + ").";
		if (sumSquare == Condition.num2) {
			list.Add (new ItemHelpModel (true, textSquare));
		} else {
			list.Add (new ItemHelpModel (false, textSquare));
		}		

		if (Condition.isEqual)
			list.Add (new ItemHelpModel (CheckSameSize (checks), "All squares are same size."));		

		list.Add (new ItemHelpModel (IsPartOfSquare (), "All matches must be part of squares."));

		return list;
	}

	public override string GetDescribe ()
	{
		string result = string.Empty;
		if (Condition == null) {
			return result;
		}

		// For Move with num1 2, num2 3 and isEqual the result is "Move 2 matches to get 3
		// squares,all equal.".
		switch (Condition.type) {
		case ConditionType.Add:
			result = "Add " + Condition.num1 + " match";
			break;
		case ConditionType.Remove:
			result = "Remove " + Condition.num1 + " match";
			break;
		case ConditionType.Move:
			result = "Move " + Condition.num1 + " match";
			break;
		}
		if (Condition.num1 > 1) {
			result += "es";
		}
		result += " to get " + Condition.num2 + " square";
		if (Condition.num2 > 1) {
			result += "s";
		}
		if (Condition.isEqual) {
			result += ",all equal.";
		} else {
			result += ".";
		}
		return result;
	}

	public override void GetHint ()
	{
		// Each search starts at depth 1 with Condition.num1 as target depth; on success the found
		// layout stays applied in the lines' code state.
		switch (Condition.type) {
		case ConditionType.Add:
			ResolvedAddHint (1, Condition.num1, GetCanAddLines ());
			break;
		case ConditionType.Remove:
			ResolvedRemoveHint (1, Condition.num1, GetCanRemoveLines ());
			break;
		case ConditionType.Move:
			ResolvedMoveHint (1, Condition.num1, GetCanRemoveLines (), false);
			break;
		}
	}

	/// <summary>
	/// Depth-first: each level removes one candidate by code and, at the target depth, tests
	/// CheckEqualByCode; deeper levels get the candidates minus the current one, so every ordering
	/// is tried, both A then B and B then A. Returns 1 on success, 0 when no choice works.
	/// </summary>
	private int ResolvedRemoveHint (int depth, int max, List<LineController> lines)
	{
		for (int i = 0; i < lines.Count; i++) {
			lines [i].RemoveByCode ();
			if (depth == max) {
				if (CheckEqualByCode ()) {
					return 1;
				}
			} else if (depth < max) {				
				List<LineController> list = new List<LineController> ();
				list.AddRange (lines.GetRange (0, i));
				if (i + 1 < lines.Count) {
					list.AddRange (lines.GetRange (i + 1, lines.Count - i - 1));
				}

				int check = ResolvedRemoveHint (depth + 1, max, list);
				if (check == 1) {
					return 1;
				}
			}

			// Restoring here lets the next candidate start from the same layout.
			lines [i].AddByCode ();
		}
		return 0;

	}

	/// <summary>
	/// Same search as ResolvedRemoveHint with AddByCode to try and RemoveByCode to undo.
	/// </summary>
	private int ResolvedAddHint (int depth, int max, List<LineController> lines)
	{
		for (int i = 0; i < lines.Count; i++) {
			lines [i].AddByCode ();
			if (depth == max) {
				if (CheckEqualByCode ()) {
					return 1;
				}
			} else if (depth < max) {
				List<LineController> list = new List<LineController> ();
				list.AddRange (lines.GetRange (0, i));
				if (i + 1 < lines.Count) {
					list.AddRange (lines.GetRange (i + 1, lines.Count - i - 1));
				}

				int check = ResolvedAddHint (depth + 1, max, list);
				if (check == 1) {
					return 1;
				}
			}

			lines [i].RemoveByCode ();
		}
		return 0;
	}

	/// <summary>
	/// With isAdd false it removes Condition.num1 lines; at full depth it fetches
	/// GetCanAddMoveLines for the changed layout and restarts at depth 1 with isAdd true to place
	/// as many. Only the add phase tests CheckEqualByCode, and each level undoes its step on
	/// failure.
	/// </summary>
	private int ResolvedMoveHint (int depth, int max, List<LineController> lines, bool isAdd)
	{
		int check = 0;
		for (int i = 0; i < lines.Count; i++) {
			if (isAdd) {
				lines [i].AddByCode ();
			} else {
				lines [i].RemoveByCode ();
			}

			if (depth == max) {

				if (isAdd) {
					if (CheckEqualByCode ()) {	
						return 1;
					}
				} else {
					List<LineController> list = GetCanAddMoveLines ();
					check = ResolvedMoveHint (1, max, list, true);
					if (check == 1) {
						return 1;
					}
				}


			} else if (depth < max) {
				List<LineController> list = new List<LineController> ();
				list.AddRange (lines.GetRange (0, i));
				if (i + 1 < lines.Count) {
					list.AddRange (lines.GetRange (i + 1, lines.Count - i - 1));
				}

				check = ResolvedMoveHint (depth + 1, max, list, isAdd);
				if (check == 1) {
					return 1;
				}
			}

			if (isAdd) {
				lines [i].RemoveByCode ();
			} else {
				lines [i].AddByCode ();
			}
		}
		return 0;
	}

	/// <summary>
	/// Rebuilt from the children on each call, so it reflects lines already changed by code.
	/// </summary>
	public List<LineController> GetCanRemoveLines ()
	{
		List<LineController> list = new List<LineController> ();
		LineController lineController = null;
		foreach (Transform ob in transform) {			
			lineController = ob.GetComponent<LineController> ();
			if (lineController != null && lineController.IsCanRemoveByCode ()) {
				list.Add (lineController);
			}
		}
		return list;
	}

	public List<LineController> GetCanAddLines ()
	{
		List<LineController> list = new List<LineController> ();
		LineController lineController = null;
		foreach (Transform ob in transform) {			
			lineController = ob.GetComponent<LineController> ();
			if (lineController != null && lineController.IsCanAddByCode ()) {
				list.Add (lineController);
			}
		}
		return list;
	}

	public List<LineController> GetCanAddMoveLines ()
	{
		List<LineController> list = new List<LineController> ();
		LineController lineController = null;
		foreach (Transform ob in transform) {			
			lineController = ob.GetComponent<LineController> ();
			if (lineController != null && lineController.IsCanAddMoveByCode ()) {
				list.Add (lineController);
			}
		}
		return list;
	}

	private bool CheckEqualByCode ()
	{
		List<int> checks = CounterSquareByCode ();
		if (!IsPartOfSquareByCode ()) {
			return false;
		}
		if (Condition.isEqual && !CheckSameSizeByCode (checks)) {
			return false;
		}
		if (GetSumSquareByCode (checks) != Condition.num2) {
			return false;
		}

		return true;
	}

	public override string GetTextHint ()
	{
		string hint = string.Empty;
		LineSquare lSq = null;
		// Vertical codes end up column by column, top to bottom: index i * (j + 1) + j puts row i
		// after the i earlier entries of each column. Each Code is taken as one character.
		for (int i = 0; i < lineCols.GetLength (0); i++) {
			for (int j = 0; j < lineCols.GetLength (1); j++) {
				lSq = lineCols [i, j].GetComponent<LineSquare> ();
				if (lSq != null) {
					hint = hint.Insert (i * (j + 1) + j, lSq.Code);
				}	
			}
		}

		// Each horizontal column is inserted after the matching vertical column; a 2 by 2 grid
		// reads vertical col 0, horizontal col 0, vertical col 1, horizontal col 1, vertical col
		// 2, twelve codes.
		for (int j = 0; j < lineRows.GetLength (1); j++) {
			for (int i = 0; i < lineRows.GetLength (0); i++) {
				lSq = lineRows [i, j].GetComponent<LineSquare> ();
				if (lSq != null) {
					hint = hint.Insert (lineCols.GetLength (0) * (j + 1) + lineRows.GetLength (0) * j + i, lSq.Code);
				}	
			}
		}

		// Each insert shifts the next slot by two, so "abc" becomes "a,b,c".
		for (int i = 1; i < hint.Length; i += 2) {
			hint = hint.Insert (i, ",");	
		}

		return hint;
	}

	public override void DrawHint (DetailModel hint)
	{		
		base.DrawHint (hint);
		// Builds the grid from hint.hint instead of detail.matrix; it sets no interactability or
		// touch area.
		MapSquareParse mapSquare = new MapSquareParse (hint.expression, hint.hint);
		GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		//create chess (row && col)
		lineRows = new GameObject[mapSquare.numRow + 1, mapSquare.numCol];
		lineCols = new GameObject[mapSquare.numRow, mapSquare.numCol + 1];
		Vector2 pos = Vector2.zero;
		for (int i = 0; i < lineCols.GetLength (0); i++) {
			for (int j = 0; j < lineCols.GetLength (1); j++) {
				lineCols [i, j] = Instantiate (linePrefab);
				lineCols [i, j].transform.parent = transform;
				lineCols [i, j].transform.localScale = Vector3.one;

				pos = new Vector2 (180 * j - 180 * (lineCols.GetLength (1) - 1) * 0.5f, -180 * i + 180f * (lineCols.GetLength (0) - lineCols.GetLength (0) * 0.5f - 0.5f));
				if (lineCols [i, j].GetComponent<LineSquare> ()) {
					lineCols [i, j].GetComponent<LineSquare> ().SetData (pos, i, j, false, mapSquare.cols [i, j]);
				}
			}
		}


		for (int i = 0; i < lineRows.GetLength (0); i++) {
			for (int j = 0; j < lineRows.GetLength (1); j++) {
				lineRows [i, j] = Instantiate (linePrefab);
				lineRows [i, j].transform.parent = transform;
				lineRows [i, j].transform.localScale = Vector3.one;

				pos = new Vector2 (180f * (j + 0.5f) - 180 * lineRows.GetLength (1) * 0.5f, -180f * (i - 0.5f) + 180f * (lineRows.GetLength (0) * 0.5f - 1f));
				if (lineRows [i, j].GetComponent<LineSquare> ()) {
					lineRows [i, j].GetComponent<LineSquare> ().SetData (pos, i, j, true, mapSquare.rows [i, j]);
				}
			}
		}
			

		float width = mapSquare.numCol * 180 + 100;
		float height = mapSquare.numRow * 180 + 100;

		if (GetComponent<Image> ()) {
			GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		}
			
		// Sizes the grandparent panel: a 3 by 3 hint is 640 tall, scales by 0.75 and gets a 560 by
		// 560 panel; smaller grids keep scale and get their size plus 80.
		if (height > 480f) {
			float ratio = 480f / height;
			transform.localScale = Vector3.one * ratio;
			transform.parent.parent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width * ratio + 80f, 560f);
		} else {
			transform.parent.parent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width + 80f, height + 80f);
		}
	}

}
