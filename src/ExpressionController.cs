/*
 * Shows an arithmetic operator built from four line children. SetState picks which pair is shown
 * and which line of that pair starts present, and the operator is read back from that pair either
 * from each line's Active flag or from its Code string used by the hint search. SetCondition locks
 * lines that the condition type may not change, GetNumAdd and GetNumRemove count changes against
 * each line's starting state, and the GetCan lists supply candidates to the equation-level hint
 * search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExpressionController : MonoBehaviour {
	public GameObject img0;
	public GameObject img45;
	public GameObject img90;
	public GameObject img135;
	ExpressionType type = ExpressionType.None;
	// Use this for initialization
	void Awake () {
		// Awake names the object and defaults the operator to Plus.
		name = "EXPRESSION";
		SetState(ExpressionType.Plus);
	}

	public void SetState(ExpressionType type) {
		this.type = type;
		// Every line child is first reset to absent and hidden, so no line from an earlier state
		// stays shown; the switch then shows one pair.
		foreach(Transform child in transform) {
			if(child.GetComponent<LineController>())
			{
				child.GetComponent<LineController>().CreateState(false);
				child.gameObject.SetActive(false);
			}
		}
		switch(type)
		{
		case ExpressionType.Plus:
			img0.SetActive(true);img90.SetActive(true);
			img135.SetActive(false);img45.SetActive(false);
			img0.GetComponent<LineController>().CreateState(true);img90.GetComponent<LineController>().CreateState(true);
			break;
		// Sub shows the same pair as Plus with img0 absent, and Div shows the Mul pair with img45
		// absent, so toggling that one line switches between them.
		case ExpressionType.Sub:
			img135.SetActive(false);img45.SetActive(false);
			img90.SetActive(true);img0.SetActive(true);
			img90.GetComponent<LineController>().CreateState(true);img0.GetComponent<LineController>().CreateState(false);
			break;
		case ExpressionType.Mul:
			img45.SetActive(true);img135.SetActive(true);
			img90.SetActive(false);img0.SetActive(false);
			img45.GetComponent<LineController>().CreateState(true);img135.GetComponent<LineController>().CreateState(true);
			break;
		case ExpressionType.Div:
			img135.SetActive(true);img45.SetActive(true);
			img90.SetActive(false);img0.SetActive(false);
			img135.GetComponent<LineController>().CreateState(true);img45.GetComponent<LineController>().CreateState(false);
			break;
		}
	}

	IEnumerator CounterExpression(int num) {

		// Cycles through states 0 to 3 and wraps after 3, one step per second; each step starts a
		// new coroutine instead of looping.
		if(num > 3) num = 0;
		SetState((ExpressionType)num);
		yield return new WaitForSeconds(1);
		num++;
		StartCoroutine(CounterExpression(num));
	}
	public void SetCondition(ConditionType type) {
		// Add locks lines already present and Remove locks lines already absent, leaving only
		// changes of the allowed kind; Move locks nothing.
		if(type == ConditionType.Add) {
			foreach(Transform child in transform)
			{
				if(child.GetComponent<LineController>()) {
					if(child.GetComponent<LineController>().Active) {
						child.GetComponent<LineController>().IsInteractable(false);
					}
				}
			}
		}
		else if(type == ConditionType.Remove) {
			foreach(Transform child in transform)
			{
				if(child.GetComponent<LineController>()) {
					if(!child.GetComponent<LineController>().Active) {
						child.GetComponent<LineController>().IsInteractable(false);
					}
				}
			}
		}
		else if(type == ConditionType.Move) {

		}
	}
	public ExpressionType GetExpression() {
		// Checks run in the order Plus, Sub, Mul, Div; a shown pair that matches none of them,
		// such as both lines absent, yields None.
		if(IsPlus()) {
			return ExpressionType.Plus;
		}
		if(IsSub()) {
			return ExpressionType.Sub;
		}
		if(IsMul()) {
			return ExpressionType.Mul;
		}
		if(IsDiv()) {
			return ExpressionType.Div;
		}
		return ExpressionType.None;
	}
	public ExpressionType GetExpressionByCode() {
		if(IsPlusByCode()) {
			return ExpressionType.Plus;
		}
		if(IsSubByCode()) {
			return ExpressionType.Sub;
		}
		if(IsMulByCode()) {
			return ExpressionType.Mul;
		}
		if(IsDivByCode()) {
			return ExpressionType.Div;
		}
		return ExpressionType.None;
	}
	bool IsPlus() {
		if(img0.activeSelf && img90.activeSelf && img90.GetComponent<LineController>().Active && img0.GetComponent<LineController>().Active) {
			return true;
		}
		return false;
	}
	bool IsSub() {
		if(img90.activeSelf && img0.activeSelf && img90.GetComponent<LineController>().Active && !img0.GetComponent<LineController>().Active) {
			return true;
		}
		return false;
	}
	bool IsMul() {
		if(img45.activeSelf && img135.activeSelf && img45.GetComponent<LineController>().Active && img135.GetComponent<LineController>().Active) {
			return true;
		}
		return false;
	}
	bool IsDiv() {
		if(img45.activeSelf && img135.activeSelf && img135.GetComponent<LineController>().Active && !img45.GetComponent<LineController>().Active) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// The ByCode checks read Code "1" as present and "0" as absent instead of using Active.
	/// </summary>
	bool IsPlusByCode() {
		if(img0.activeSelf && img90.activeSelf && img90.GetComponent<LineController>().Code== "1" && img0.GetComponent<LineController>().Code== "1") {
			return true;
		}
		return false;
	}
	bool IsSubByCode() {
		if(img90.activeSelf && img0.activeSelf && img90.GetComponent<LineController>().Code== "1" && img0.GetComponent<LineController>().Code == "0") {
			return true;
		}
		return false;
	}
	bool IsMulByCode() {
		if(img45.activeSelf && img135.activeSelf && img45.GetComponent<LineController>().Code == "1" && img135.GetComponent<LineController>().Code == "1") {
			return true;
		}
		return false;
	}
	bool IsDivByCode() {
		if(img45.activeSelf && img135.activeSelf && img135.GetComponent<LineController>().Code=="1" && img45.GetComponent<LineController>().Code=="0") {
			return true;
		}
		return false;
	}
	public int GetNumRemove() {
		int c = 0;
		LineController line = null;
		foreach(Transform child in transform)
		{
			if(!child.gameObject.activeSelf) continue;
			line = child.GetComponent<LineController>();
			if(line)
			{
				if(!line.IsInteractable()) continue;
				// Counts shown, interactable lines that started present (FirstAct) and are now
				// absent; GetNumAdd counts the opposite change. Locked and hidden lines never
				// count.
				if(line.FirstAct && !line.Active) c++;
			}
		}
		return c;
	}
	public int GetNumAdd() {
		int a = 0;
		LineController line = null;
		foreach(Transform child in transform)
		{
			if(!child.gameObject.activeSelf) continue;
			line = child.GetComponent<LineController>();
			if(line)
			{
				if(!line.IsInteractable()) continue;
				if(!line.FirstAct && line.Active) a++;
			}
		}
		return a;
	}
	public float GetMinWidth() {
		GetComponent<LayoutElement>().minWidth = 180;
		return GetComponent<LayoutElement>().minWidth;
	}
	public void SetZOrderWhenClick() {
		// For Plus and Mul, shown lines that are absent move to the front of the sibling order, so
		// they are drawn beneath the present ones.
		if(type == ExpressionType.Plus || type == ExpressionType.Mul) {
			foreach(Transform child in transform)
			{
				if(!child.gameObject.activeSelf) continue;
				if(child.GetComponent<LineController>() && !child.GetComponent<LineController>().Active) {
					child.SetAsFirstSibling();
				}
			}
		}
	}
	public List<LineController> GetCanRemoveLines() {
		List<LineController> lines = new List<LineController>();
		foreach(Transform child in transform) {
			// Children whose name contains img135 are never offered for removal, so a hint cannot
			// remove that line.
			if(child.gameObject.activeSelf && !child.name.Contains("img135") && child.GetComponent<LineController>() && child.GetComponent<LineController>().IsCanRemoveByCode()) {
				lines.Add(child.GetComponent<LineController>());
			}
		}
		return lines;
	}
	public List<LineController> GetCanAddLines() {
		List<LineController> lines = new List<LineController>();
		foreach(Transform child in transform) {
			// Add and add-move candidates come only from shown children, so the hidden pair is
			// never used by the hint search.
			if(child.gameObject.activeSelf && child.GetComponent<LineController>() && child.GetComponent<LineController>().IsCanAddByCode()) {
				lines.Add(child.GetComponent<LineController>());
			}
		}
		return lines;
	}
	public List<LineController> GetCanAddMoveLines() {
		List<LineController> lines = new List<LineController>();
		foreach(Transform child in transform) {
			if(child.gameObject.activeSelf && child.GetComponent<LineController>() && child.GetComponent<LineController>().IsCanAddMoveByCode()) {
				lines.Add(child.GetComponent<LineController>());
			}
		}
		return lines;
	}
}
