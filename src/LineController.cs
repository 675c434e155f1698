/*
 * Models one tappable line segment in a puzzle, with its on/off state kept both in `active` (what
 * is drawn) and in the string `Code` ("1" or "0"), and with `firstAct` as the state it started in.
 * A click asks MapController.CanClick whether the toggle is allowed, plays a sound, then flies a
 * temporary copy of the line between its spot and the stock container. The stock is updated and
 * the map is told about the change at set points in that animation. The ...ByCode methods change
 * only `Code`, so callers can test moves without touching the visuals; `Reset`/`ResetByCode`
 * restore `firstAct`.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LineController : MonoBehaviour {

	public Image imgLine;
	public Sprite sprDis, sprEna;

	private bool active;

	private GameObject map;
	private bool firstAct;

	public string Code;

	#region Init
	/// <summary>
	/// SetState is called here before the child lookup below, and it dereferences imgLine, so
	/// imgLine must already be set on the component when Awake runs.
	/// </summary>
	public virtual void Awake() {
		Code = "0";

		CreateState(false);

		// A Button is added if missing so every line is clickable, then it is resized to a 30x150
		// hit area and its own Image is made fully transparent, leaving only the child imgLine
		// visible.
		if (!gameObject.GetComponent<Button> ()) {
			gameObject.AddComponent<Button> ();
		}
		GetComponent<Button> ().onClick.AddListener (delegate {
			OnClick ();
		});

		if (GetComponent<RectTransform> ()) {
			GetComponent<RectTransform> ().sizeDelta = new Vector2 (30, 150);
		}

		transform.localScale = Vector3.one;

		if (transform.childCount > 0) {
			if (transform.GetChild (0).GetComponent<Image> ()) {
				imgLine = transform.GetChild (0).GetComponent<Image> ();
			}
		}

		if (GetComponent<Image> ()) {
			GetComponent<Image> ().sprite = null;
			GetComponent<Image> ().color = new Color (0, 0, 0, 0);
		}
	}

	public virtual void Start() {
		FindMap ();
	}

	/// <summary>
	/// Sets the starting state and syncs Code to it; firstAct is what Reset and OnResetGame return
	/// to and what IsChanged compares against.
	/// </summary>
	public void CreateState(bool act) {
		firstAct = act;
		ResetByCode ();
		SetState (act);
	}

	public bool FirstAct {
		get{ return firstAct;}
	}

	public bool Active {
		get { return active; }
		set { active = value; }
	}

	/// <summary>
	/// Off lines keep the disabled sprite with partial alpha rather than being hidden, so the empty
	/// slot stays visible.
	/// </summary>
	public void SetState(bool act) {
		active = act;
		if (active) {
			Code = "1";
		} else {
			Code = "0";
		}
		if (act) {
			imgLine.sprite = sprEna;
			imgLine.color = Color.white;
		} else {
			imgLine.sprite = sprDis;
			SetAlphaImage (0.3137255f, imgLine);
		}
	}
	#endregion

	#region Click
	private void OnClick() {
		// CanClick gets !active: a line that is now off is an add request, and one that is on is a
		// remove request.
		if (map.GetComponent<MapController> ().CanClick (!active)) {

			if (active) {
				CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Remove_Match);
			} else {
				CSingleton<CAudioManager>.Instance.PlaySound (SoundGame.Add_Match);
			}

			// Removal dims the line at once and updates the stock only after the copy lands there.
			// Adding takes from the stock first and lights the line only when the copy arrives, so
			// the stock count never counts the same line twice.
			if (active) {
				SetState (false);
				DoAnimationRemoveLine (delegate {
					UpdateStock (false);
					OnCompleteAnimation(false);
				});
			} else {
				UpdateStock (true);
				DoAnimationAddLine (delegate {
					SetState (true);
					OnCompleteAnimation(true);
				});
			}
		}

		// Setz Order ExpressionController
		if (transform.parent.name == "EXPRESSION") {
			transform.parent.GetComponent<ExpressionController> ().SetZOrderWhenClick ();
		}
	}
	public void IsInteractable(bool value) {
		if (GetComponent<Button> ()) {
			GetComponent<Button> ().interactable = value;
		}
	}
	public bool IsInteractable() {
		if (GetComponent<Button> ()) {
			return GetComponent<Button> ().interactable;
		}
		return false;
	}

	/// <summary>
	/// True only for interactable lines whose Code is "1" and that started on, so lines added
	/// during play are never counted as removable.
	/// </summary>
	public bool IsCanRemoveByCode() {
		// Neu interactable = false ==> false
		if (!IsInteractable () 
			|| Code == "0" 
			// Neu khong phai vach di dong
			|| !firstAct) {
			return false;
		}

		return true;
	}

	public bool IsCanAddByCode() {
		// Neu interactable = false ==> false
		if (!IsInteractable () 
			|| Code == "1") {
			return false;
		}

		return true;
	}

	/// <summary>
	/// True only for interactable lines whose Code is "0" and that started off, which are the slots
	/// a moved line may go to.
	/// </summary>
	public bool IsCanAddMoveByCode() {
		// Neu interactable = false ==> false
		if (!IsInteractable () 
			|| Code == "1" 
			|| firstAct) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reads `active`, not `Code`, so it reports the drawn state even after the ...ByCode methods
	/// have changed Code.
	/// </summary>
	public string GetCode() {
		if (active) {
			return "1";
		}
		return "0";
	}

	public void Reset() {
		SetState (firstAct);
	}

	public void ResetByCode() {
		if (firstAct) {
			Code = "1";
		} else {
			Code = "0";
		}
	}

	public void RemoveByCode() {
		Code = "0";
	}

	public void AddByCode() {
		Code = "1";
	}
	#endregion

	#region Anim
	/// <summary>
	/// Clones this line, parents the clone under the stock's container and flies it from here to
	/// the stock while it shrinks to 0.7 and turns to zero. Clicks are blocked by turning off the
	/// container's EventSystem until the move ends, and then the clone is destroyed and OnComplete
	/// runs.
	/// </summary>
	private void DoAnimationRemoveLine(UnityAction OnComplete) {
		GameObject stockController = GameObject.Find ("STOCK_CONTROLLER");

		GameObject line = Instantiate (gameObject);
		line.transform.localScale = Vector3.one;

		if (line == null || stockController == null) {
			return;
		}

		GameObject container = GameObject.Find ("CONTAINER_CONTROLLER");
		EventSystem curEvent = null;
		if (container != null && container.GetComponent<ContainerController> ()) {
			curEvent = container.GetComponent<ContainerController> ().myEventSystem;
		}
		if (curEvent != null) {
			curEvent.enabled = false;
		}


		if (stockController.GetComponent<StockController>()) {
			line.transform.parent = stockController.GetComponent<StockController>().pSContainer.transform;
			line.transform.SetAsLastSibling();
		}
		if (line.GetComponent<LineController>()) {
			line.GetComponent<LineController> ().FitScaleImage ();
		}


		// The calculation of position is wrong, so this way is used to solve that problem.
		GameObject map = GameObject.Find ("MAP_CONTROLLER");
		if (map != null && map.GetComponent<MapController>().Puzzle != null) {
			// The clone is scaled to match the puzzle's x scale so it starts at the same size as
			// the line on screen.
			line.transform.localScale = Vector3.one * map.GetComponent<MapController>().Puzzle.transform.localScale.x;
		} else {
			line.transform.localScale = Vector3.one;
		}

		line.transform.position = transform.position;
		// A clone at 0° is turned to 180°; any other clone takes this line's world rotation.
		// Either way it then turns back to 0° on the way to the stock.
		if (line.transform.eulerAngles.z == 0) {
			line.transform.eulerAngles = new Vector3 (0, 0, 180);
		} else {
			line.transform.eulerAngles = transform.eulerAngles;
		}
		if (line.GetComponent<LineController> ()) {
			line.GetComponent<LineController> ().SetState (true);
		}

		// The 0.5 s move outlasts the 0.4 s scale and rotation, so those finish before the
		// completion callback destroys the clone.
		line.transform.DOMove (stockController.transform.position, 0.5f).OnComplete(delegate {
			if(curEvent != null) {
				curEvent.enabled = true;
			}
			Destroy(line);
			OnComplete();
		});
		line.transform.DOScale (Vector3.one * 0.7f, 0.4f);
		line.transform.DORotate(Vector3.zero, 0.4f);

	}

	/// <summary>
	/// Reverse of the remove animation: the clone starts at the stock at scale 0.7 and flies to
	/// this line's position, grows to the puzzle's scale and turns to this line's rotation. Input
	/// is blocked until it lands.
	/// </summary>
	private void DoAnimationAddLine(UnityAction OnComplete) {
		GameObject stockController = GameObject.Find ("STOCK_CONTROLLER");

		GameObject line = Instantiate (gameObject);
		if (line == null || stockController == null) {
			return;
		}
		if (stockController.GetComponent<StockController>()) {
			line.transform.parent = stockController.GetComponent<StockController>().pSContainer.transform;
			line.transform.SetAsLastSibling();
		}
		if (line.GetComponent<LineController>()) {
			line.GetComponent<LineController> ().FitScaleImage ();
		}

		line.transform.localScale = Vector3.one * 0.7f;
		line.transform.position = stockController.transform.position;

		if (transform.eulerAngles.z == 0) {
			line.transform.eulerAngles = new Vector3 (0, 0, 180);
		} else {
			line.transform.eulerAngles = Vector3.zero;
		}


		GameObject container = GameObject.Find ("CONTAINER_CONTROLLER");
		EventSystem curEvent = null;
		if (container != null && container.GetComponent<ContainerController> ()) {
			curEvent = container.GetComponent<ContainerController> ().myEventSystem;
		}
		if (curEvent != null) {
			curEvent.enabled = false;
		}


		if (line.GetComponent<LineController> ()) {
			line.GetComponent<LineController> ().SetState (true);
		}

		line.transform.DOMove (transform.position, 0.5f).OnComplete(delegate {
			if(curEvent != null) {
				curEvent.enabled = true;
			}
			Destroy(line);
			OnComplete();
		});

		GameObject map = GameObject.Find ("MAP_CONTROLLER");
		if (map != null && map.GetComponent<MapController>().Puzzle != null) {
			line.transform.DOScale (Vector3.one * map.GetComponent<MapController>().Puzzle.transform.localScale.x, 0.4f);

		} else {
			line.transform.localScale = Vector3.one;
			line.transform.DOScale (Vector3.one, 0.4f);
		}

		// A second DOScale is started on the same transform here, after the one above.
		if (transform.parent.GetComponent<PuzzleController> ()) {
			line.transform.DOScale (Vector3.one * transform.parent.localScale.x, 0.4f);
		} else {
			line.transform.DOScale (Vector3.one, 0.4f);
		}

		line.transform.DORotate(transform.eulerAngles, 0.4f);
	}

	private void FindMap() {
		if (map == null) {
			map = GameObject.Find ("MAP_CONTROLLER");
		}
	}

	/// <summary>
	/// Looks up the map again if needed and passes the add/remove result on; the map then checks
	/// for a win.
	/// </summary>
	private void OnCompleteAnimation(bool isAdd) {
		FindMap ();
		if (map == null || !map.GetComponent<MapController> ()) {
			return;
		}
		map.GetComponent<MapController> ().OnClickedLine (isAdd);
	}

	private void UpdateStock(bool isAdd) {
		GameObject stockController = GameObject.Find ("STOCK_CONTROLLER");
		if (stockController == null || !stockController.GetComponent<StockController>()) {
			return;
		}
		stockController.GetComponent<StockController> ().OnClickLine (isAdd);
	}
	#endregion

	#region Check win game
	/// <summary>
	/// Returns a line that differs from its starting state back to that state with the same
	/// animations and stock updates as a click. Unlike OnClick, it does not notify the map.
	/// </summary>
	public void OnResetGame() {
		if (active == firstAct) {
			return;
		}

		if (active) {
			SetState (false);
			DoAnimationRemoveLine (delegate {
				UpdateStock (false);
			});
		} else {
			UpdateStock (true);
			DoAnimationAddLine (delegate {
				SetState (true);
			});
		}
	}
	#endregion

	#region Verify equation

	public bool IsChanged() {
		return !(active == firstAct);
	}

	#endregion

	#region Calculation
	/// <summary>
	/// Widens the hit area by `scale` and shrinks the image by the inverse, so the drawn width does
	/// not change: with scale 2, the root x is 2 and the image x is 0.5, for a net 1.
	/// </summary>
	public void SetAreaTouch(float scale) {
		transform.localScale = new Vector3 (scale, 1, 1);
		imgLine.transform.localScale = new Vector3 (1/scale, 1, 1);
	}
	public void FitScaleImage() {
		imgLine.transform.localScale = Vector3.one;
		transform.localScale = Vector3.one;
	}
	#endregion

	#region CalculationDepreciated
	private void SetAlphaImage(float dt, Image img) {
		Color c = img.color;
		c.a = dt;
		img.color = c;
	}
	#endregion
}
