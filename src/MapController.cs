/*
 * Loads one puzzle by type and reads its win condition (add, remove or move some number of lines).
 * It then acts as the rule keeper for line clicks: CanClick decides each toggle from the condition
 * and the stock count. After a line's animation it waits briefly, checks whether the puzzle is
 * solved and either starts the win or updates help. It also puts lines back when the game is
 * reset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapController : MonoBehaviour {
	public GameObject equation;
	public GameObject square;
	public GameObject triangle;

	public GameObject pStock;
	public Text lblDescribe;
	public Text lblNumCondi;

	private ConditionParse condition;
	private GameObject puzzle;

	void Awake() {
		// Lines, and the map itself elsewhere, find this object with GameObject.Find by this exact
		// name.
		this.name = "MAP_CONTROLLER";
		CSingleton<CEventDispatcher>.Instance.Init ();
	}

	/// <summary>
	/// An unknown type returns after puzzle is cleared but before condition is replaced, so the
	/// earlier condition stays in place.
	/// </summary>
	public void LoadMap(DetailModel data) {
		puzzle = null;
		if (data.type == "square") {
			puzzle = Instantiate(square);
		} else if (data.type == "equation") {
			puzzle = Instantiate(equation);
		} else if (data.type == "triangle") {
			puzzle = Instantiate (triangle);
		} else {
			return;
		}

		if (puzzle == null) {
			return;
		}

		puzzle.transform.parent = transform;
		puzzle.transform.localScale = Vector3.one;
		puzzle.transform.localPosition = Vector3.zero;

		puzzle.GetComponent<PuzzleController> ().LoadData (data);

		condition = new ConditionParse (data.condition);

		pStock.GetComponent<StockController> ().Reset ();
		// For an add puzzle the stock starts with num1 lines to place.
		if (condition.type == ConditionType.Add) {
			pStock.GetComponent<StockController> ().AddLines(condition.num1);
		}

		lblDescribe.text = puzzle.GetComponent<PuzzleController> ().GetDescribe();
		SetTextNumCondi (0);
	}

	public ConditionParse Condition{
		get { return condition;}
	}

	public GameObject Puzzle {
		get { return puzzle; }
	}

	private int GetNumLineInStock() {
		StockController stock = pStock.GetComponent<StockController>();
		return stock.GetNumLine ();
	}

	public bool CanClick(bool isAdd) {
		if (condition == null) {
			return false;
		}
		switch (condition.type) {
		case ConditionType.Add:
			return CanClickAdd (isAdd);
		case ConditionType.Remove:
			return CanClickRemove (isAdd);
		case ConditionType.Move:
			return CanClickMove (isAdd);
		}
		
		return false;
	}

	/// <summary>
	/// With an empty stock only removals pass, since there is nothing to place.
	/// </summary>
	private bool CanClickAdd(bool isAdd) {

		if (GetNumLineInStock () <= 0) {
			if (!isAdd) {
				return true;
			} else {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With a stock, putting a line back always passes, but removal is refused once the stock holds
	/// num1 lines. For example, with num1 = 2, a stock of 0 or 1 allows removal and a stock of 2
	/// does not. With an empty stock both directions pass.
	/// </summary>
	private bool CanClickRemove(bool isAdd) {
		if (GetNumLineInStock () > 0) {
			if (isAdd) {
				return true;
			}
			// Khi num line lon hon hoac bang
			if (GetNumLineInStock () >= condition.num1) {
				return false;
			}
		}
		return true;
	}

	private bool CanClickMove(bool isAdd) {
		if (isAdd) {
			return CanClickAdd (isAdd);
		}
		return CanClickRemove (isAdd);
	}

	/// <summary>
	/// The check is delayed 0.1 s, so it runs after the current frame's state changes.
	/// </summary>
	public void OnClickedLine(bool isAdd) {
		StartCoroutine (DelayToHandle (0.1f, delegate() {
			OnCheckPassLevel ();
		}));
	}

	private void OnCheckPassLevel() {
		if (puzzle == null) {
			return;
		}
		// On a win the counter shows the full num1/num1 before the container handles the win.
		if (puzzle.GetComponent<PuzzleController> () && puzzle.GetComponent<PuzzleController> ().CheckResult ()) {
			GameObject container = GameObject.Find ("CONTAINER_CONTROLLER");
			if (container != null) {
				SetTextNumCondi(Condition.num1);
				container.GetComponent<ContainerController> ().OnWinGame ();
			}
			return;
		}
		puzzle.GetComponent<PuzzleController> ().OnHanleHelpTrigger ();
	}

	/// <summary>
	/// The first entry reports whether the move count condition is met, and the puzzle's own hints
	/// follow it.
	/// </summary>
	public List<ItemHelpModel> GetItemHelps() {
		List<ItemHelpModel> itemHelps = new List<ItemHelpModel> ();
		// Kiem tra pConditions
		if (puzzle.GetComponent<PuzzleController> ().CheckCondition ()) {
			itemHelps.Add (new ItemHelpModel (true, "Use all moves."));
		} else {
			itemHelps.Add (new ItemHelpModel (false, "Use all moves."));
		}
		itemHelps.AddRange (puzzle.GetComponent<PuzzleController> ().GetItemHelps ());
		return itemHelps;

	}

	/// <summary>
	/// With num 0 and num1 3 the label reads "0/3".
	/// </summary>
	public void SetTextNumCondi(int num) {
		lblNumCondi.text = num.ToString () + "/" + Condition.num1;
	}

	private IEnumerator DelayToHandle(float dt, Action onComplete) {
		yield return new WaitForSeconds (dt);
		onComplete ();
	}

	#region Reset game
	public void OnResetGame() {
		SetTextNumCondi (0);
		if (condition == null) {
			return;
		}
		switch (condition.type) {
		case ConditionType.Add:
			OnResetGameByAdd ();
			break;
		case ConditionType.Remove:
			OnResetGameByRemove ();
			break;
		case ConditionType.Move:
			OnResetGameByMove ();
			break;
		}
	}

	/// <summary>
	/// If the stock still holds num1 or more lines, nothing was placed and there is nothing to
	/// undo.
	/// </summary>
	private void OnResetGameByAdd() {
		if (condition.num1 <= pStock.GetComponent<StockController> ().GetNumLine ()) {
			return;
		}

		LineController[] lines = gameObject.GetComponentsInChildren<LineController> ();

		foreach (LineController child in lines) {
			child.OnResetGame ();
		}
	}

	private void OnResetGameByRemove() {
		LineController[] lines = gameObject.GetComponentsInChildren<LineController> ();

		foreach (LineController child in lines) {
			child.OnResetGame ();
		}
	}

	/// <summary>
	/// Only changed lines count. The first numVisibleLine of them animate back through the stock,
	/// and the rest snap to their start state with no animation or stock update. For example, with
	/// 3 changed lines and 1 visible stock line, one animates and two snap.
	/// </summary>
	private void OnResetGameByMove() {
		int numVisibleLine = pStock.GetComponent<StockController> ().GetNumVisibleLines ();
		LineController[] lines = gameObject.GetComponentsInChildren<LineController> ();
		int count = 0;

		foreach (LineController child in lines) {
			
			// Neu la vach khong thay doi Code thi khong tinh
			if (!child.IsChanged ()) {
				continue;
			}

			count++;
			if (count <= numVisibleLine) {
				child.OnResetGame ();
			} else {
				child.Reset ();
			}
		}
		// Lifts the lock set when the move limit was reached.
		puzzle.GetComponent<PuzzleController> ().OnHanleHelpTrigger ();
	}
	#endregion
}
