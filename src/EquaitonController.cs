/*
 * Runs a match-equation puzzle: LoadData parses the level's expression into two sides and an
 * equals sign, sizes itself from their minimum widths, and scales down when the result is too
 * wide. The win check compares the numeric results of both sides, while the condition checks
 * compare stock and moved counts with Condition.num1. GetHint searches by depth-first
 * backtracking, toggling candidate lines with AddByCode and RemoveByCode and testing
 * CheckEqualByCode, so the lines' code state is the shared state that the search changes and
 * restores.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EquaitonController : PuzzleController {
	public GameObject pVeB;
	public GameObject pVeA;
	public GameObject pEqual;
	// Use this for initialization
	public override void Awake() {
		base.Awake();
	}
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
	public override void LoadData(DetailModel detail) {
		base.LoadData(detail);
		EquationParse e = new EquationParse(detail.expression);
		pVeA.GetComponent<VeController>().SetData(e.VeA,Condition.type);
		pEqual.GetComponent<EqualController>().SetState(Condition.type);
		pVeB.GetComponent<VeController>().SetData(e.VeB,Condition.type);
		// Total width is the three minimum widths plus a 100 margin; e.g. 400 + 500 + 190 + 100 =
		// 1190, which fits, so the parent becomes 1290 by 570.
		float w = pVeA.GetComponent<VeController>().GetMinWidth () + pVeB.GetComponent<VeController>().GetMinWidth () + pEqual.GetComponent<EqualController>().GetMinWidth ()+100f;
		GetComponent<RectTransform>().sizeDelta = new Vector2(w,480);
		Transform pParent = this.transform.parent;
		// Above 1200 the whole equation is shrunk uniformly; for w = 1500 the scale is 0.8, and
		// each line's touch area becomes 1.75 (1.4 / 0.8) to offset the shrink.
		if(w > 1200) {
			float scale = 1200/w;
			this.transform.localScale = Vector3.one * scale;
			if(pParent.GetComponent<RectTransform>()) {
				pParent.GetComponent<RectTransform>().sizeDelta = new Vector2(1250f,485);
			}
			LineController[] lines = GetComponentsInChildren<LineController>();
			foreach(LineController line in lines) {
				line.SetAreaTouch(1.4f/scale);
			}
		} else {
			if(pParent.GetComponent<RectTransform>())
				pParent.GetComponent<RectTransform>().sizeDelta = new Vector2(w+100,570);
		}
	}
	public override void DrawHint(DetailModel hint) {
		base.DrawHint(hint);
		EquationParse e = new EquationParse(hint.hint);
		// Same layout as LoadData but built from the hint string, with the position reset to zero,
		// the grandparent sized instead of the parent, and touch areas left unchanged.
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		pVeA.GetComponent<VeController>().SetData(e.VeA,Condition.type);
		pEqual.GetComponent<EqualController>().SetState(Condition.type);
		pVeB.GetComponent<VeController>().SetData(e.VeB,Condition.type);
		float w = pVeA.GetComponent<VeController>().GetMinWidth () + pVeB.GetComponent<VeController>().GetMinWidth () + pEqual.GetComponent<EqualController>().GetMinWidth ()+100f;
		GetComponent<RectTransform>().sizeDelta = new Vector2(w,480);
		Transform pParent = this.transform.parent.parent;
		if(w > 1200) {
			float scale = 1200/w;
			this.transform.localScale = Vector3.one * scale;
			if(pParent.GetComponent<RectTransform>()) {
				pParent.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f,480);
			}
		}
		else
		{
			if(pParent.GetComponent<RectTransform>())
				pParent.GetComponent<RectTransform>().sizeDelta = new Vector2(w+100,560);
		}
	}
	/// <summary>
	/// A side result of -1 never counts as equal, even when both sides are -1.
	/// </summary>
	public override bool CheckEqual() {
		float a = pVeA.GetComponent<VeController>().GetResultNumber();
		if(a==-1) return false;
		float b = pVeB.GetComponent<VeController>().GetResultNumber();
		if(b == -1) return false;
		if(a==b) return true;
		return false;
	}
	public override bool CheckCondiAdd() {
		// Add puzzles are satisfied only when the stock count is back to zero.
		if(GetNumStock() != 0) return false;
		return true;
	}
	public override bool CheckCondiRemove() {
		// Remove puzzles require the stock to hold exactly Condition.num1 lines.
		if(GetNumStock() != Condition.num1) return false;
		return true;
	}
	public override bool CheckCondiMove() {
		// Move puzzles need an empty stock and exactly num1 lines counted by GetMoveInChild under
		// this transform.
		if(GetNumStock() > 0 ) return false;
		int quantity = GetMoveInChild(transform);
		if(quantity == Condition.num1) return true;
		return false;
	}
	public override string GetDescribe() {
		if(Condition == null) return string.Empty;
		// For Move with num1 = 2 this builds "Move 2 match", then appends "es" and the suffix,
		// giving "Move 2 matches to correct equation."
		string s = string.Empty;
		switch(Condition.type) {
		case ConditionType.Add:
			s = "Add "+Condition.num1+" match";break;
		case ConditionType.Remove:
			s = "Remove "+Condition.num1+" match";break;
		case ConditionType.Move:
			s = "Move "+Condition.num1+" match";break;
		}
		if(Condition.num1>1) s+="es";
		s+=" to correct equation.";
		return s;
	}
	public override List<ItemHelpModel> GetItemHelps() {
		return new List<ItemHelpModel>{new ItemHelpModel(CheckEqual(),"Correct Equation.")};
	}
	public override void GetHint() {
		// Each search starts at depth 1 and stops at the first set of num1 toggles that balances;
		// those toggles stay applied, and the return value is ignored.
		switch(Condition.type) {
		case ConditionType.Add:
			ResolvedAddHint(1,Condition.num1,GetCanAddLines());break;
		case ConditionType.Remove:
			ResolvedRemoveHint(1,Condition.num1,GetCanRemoveLines());break;
		case ConditionType.Move:
			ResolvedMoveHint(1,Condition.num1,GetCanRemoveLines(),false);break;
		}
	}
	/// <summary>
	/// Removes one candidate at a time; at depth max it tests the equation, otherwise it recurses
	/// on the remaining lines minus the one just removed. A failed branch re-adds the line, so
	/// return 0 leaves the code state unchanged, while return 1 keeps the winning removals.
	/// </summary>
	int ResolvedRemoveHint(int depth,int max,List<LineController> lines) {
		for(int i = 0 ; i < lines.Count ; i ++) {
			lines[i].RemoveByCode();
			if(depth == max) {
				if(CheckEqualByCode()) return 1;
			}
			else if(depth < max) {
				List<LineController> tmps = new List<LineController>();
				tmps.AddRange(lines.GetRange(0,i));
				if((i+1) < lines.Count)
					tmps.AddRange(lines.GetRange(i+1,lines.Count-i-1));
				int count = ResolvedRemoveHint(depth+1,max,tmps);
				if(count == 1) return 1;
			}
			lines[i].AddByCode();
		}
		return 0;
	}
	/// <summary>
	/// Mirror of ResolvedRemoveHint that adds lines and undoes them with RemoveByCode.
	/// </summary>
	int ResolvedAddHint(int depth,int max,List<LineController> lines) {
		for(int i = 0 ; i < lines.Count ; i ++) {
			lines[i].AddByCode();
			if(depth == max) {
				if(CheckEqualByCode()) return 1;
			}
			else if(depth < max) {
				List<LineController> tmps = new List<LineController>();
				tmps.AddRange(lines.GetRange(0,i));
				if((i+1) < lines.Count)
					tmps.AddRange(lines.GetRange(i+1,lines.Count-i-1));
				int count = ResolvedAddHint(depth+1,max,tmps);
				if(count == 1) return 1;
			}
			lines[i].RemoveByCode();
		}
		return 0;
	}
	/// <summary>
	/// A move of num1 is searched as num1 removals followed by num1 additions: when the removal
	/// phase reaches max, it fetches add-move candidates after those removals and starts a fresh
	/// add phase at depth 1.
	/// </summary>
	int ResolvedMoveHint(int depth,int max,List<LineController> lines,bool isAdd) {
		int count = 0;
		for(int i = 0 ; i < lines.Count ; i ++) {
			if(isAdd) {
				lines[i].AddByCode();
			}
			else {
				lines[i].RemoveByCode();
			}
			if(depth == max) {
				if(isAdd) {
					if(CheckEqualByCode()) return 1;
				}
				else {
					List<LineController> tmps = GetCanAddMoveLines();
					count = ResolvedMoveHint(1,max,tmps,true);
					if(count == 1) return 1;
				}
			}
			else if(depth < max) {
				List<LineController> tmps = new List<LineController>();
				tmps.AddRange(lines.GetRange(0,i));
				if((i+1) < lines.Count)
					tmps.AddRange(lines.GetRange(i+1,lines.Count-i-1));
				count = ResolvedMoveHint(depth+1,max,tmps,isAdd);
				if(count == 1) return 1;
			}
			if(isAdd) {
				lines[i].RemoveByCode();
			}
			else {
				lines[i].AddByCode();
			}
		}
		return 0;
	}
	/// <summary>
	/// Side A's lines come before side B's, so every search tries left-side lines first.
	/// </summary>
	public List<LineController> GetCanRemoveLines() {
		List<LineController> lines = new List<LineController>();
		List<LineController> tmps = pVeA.GetComponent<VeController>().GetCanRemoveLines();
		lines.AddRange(tmps);
		tmps = pVeB.GetComponent<VeController>().GetCanRemoveLines();
		lines.AddRange(tmps);
		return lines;
	}
	public List<LineController> GetCanAddLines() {
		List<LineController> lines = new List<LineController>();
		List<LineController> tmps = pVeA.GetComponent<VeController>().GetCanAddLines();
		lines.AddRange(tmps);
		tmps = pVeB.GetComponent<VeController>().GetCanAddLines();
		lines.AddRange(tmps);
		return lines;
	}
	public List<LineController> GetCanAddMoveLines() {
		List<LineController> lines = new List<LineController>();
		List<LineController> tmps = pVeA.GetComponent<VeController>().GetCanAddMoveLines();
		lines.AddRange(tmps);
		tmps = pVeB.GetComponent<VeController>().GetCanAddMoveLines();
		lines.AddRange(tmps);
		return lines;
	}
	/// <summary>
	/// Same rule as CheckEqual, but it reads the ByCode results that the hint search toggles.
	/// </summary>
	bool CheckEqualByCode() {
		float a = pVeA.GetComponent<VeController>().GetResultNumberByCode();
		if(a==-1) return false;
		float b = pVeB.GetComponent<VeController>().GetResultNumberByCode();
		if(b == -1) return false;
		if(a==b) return true;
		return false;
	}
	public override string GetTextHint() {
		return pVeA.GetComponent<VeController>().GetText()+"="+pVeB.GetComponent<VeController>().GetText();
	}
}
