/*
 * A LineController for a square grid that stores its row and column and whether it lies
 * horizontally.
 */
using UnityEngine;

public class LineSquare : LineController {

	private bool isRow;
	private int row = -1;
	private int col = -1;


	#region Init
	public override void Awake() {
		base.Awake ();
	}

	public override void Start() {
		base.Start ();
	}

	/// <summary>
	/// Any nonzero state creates the line as on; row lines are turned 90° so the vertical 30x150
	/// shape lies flat.
	/// </summary>
	public void SetData(Vector3 pos, int x, int y, bool row, int state) {
		this.row = x;
		this.col = y;
		isRow = row;

		GetComponent<RectTransform> ().anchoredPosition = pos;
		if (state == 0) {
			CreateState (false);
		} else {
			CreateState (true);
		}
		if (isRow) {
			transform.eulerAngles = new Vector3 (0, 0, 90);
		}
	}
	#endregion

	#region Value
	public int Row {
		get { return row; }
	}

	public int Col {
		get { return col; }
	}

	public bool IsRow {
		get { return isRow; }
	}
	#endregion

}
