/*
 * A LineController for a triangle grid that stores its row, column and one of three angle types.
 */
using UnityEngine;

public class LineTriangle : LineController {

	private LineTriangleType type;
	private int row;
	private int col;


	#region Init
	public override void Awake() {
		base.Awake ();

		type = LineTriangleType.LTT_None;
	}

	public override void Start() {
		base.Start ();
	}


	/// <summary>
	/// LTT_0, LTT_60 and LTT_120 set rotations of 0°, 60° and -60°; any other type keeps the
	/// current rotation. A nonzero state creates the line as on.
	/// </summary>
	public void SetData(Vector3 pos, int x, int y, LineTriangleType typeLine, int state) {
		type = typeLine;
		col = y;
		row = x;

		GetComponent<RectTransform> ().anchoredPosition = pos;
		switch (type) {
		case LineTriangleType.LTT_0:
			transform.eulerAngles = Vector3.zero;
			break;
		case LineTriangleType.LTT_60:
			transform.eulerAngles = new Vector3 (0, 0, 60);
			break;
		case LineTriangleType.LTT_120:
			transform.eulerAngles = new Vector3 (0, 0, -60);
			break;
		}

		if (state == 0) {
			CreateState (false);
		} else {
			CreateState (true);
		}
	}
	#endregion

	#region Value
	public LineTriangleType Type
	{
		get { return type; }
	}

	public int Row
	{
		get { return row; }
	}

	public int Col
	{
		get { return col; }
	}
	#endregion
}
