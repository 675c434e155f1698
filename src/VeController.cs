/*
 * Builds and reads one side of an arithmetic matchstick expression. SetData splits a string into
 * number pieces (ResultController) and operator pieces (ExpressionController), created as children
 * in reading order. It then applies the condition to every piece. The readers walk those children
 * in order: they rebuild the expression text and evaluate it with MathParser, sum the pieces'
 * minimum widths, or collect the lines that each piece allows to be removed, added or moved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VeController : MonoBehaviour {

	public GameObject pResult;
	public GameObject pExpres;

	public VeController()
    {

    }


	/// <summary>
	/// Each operator character ends the number before it. For example, "12+3" becomes the number
	/// "12", Plus, then the number "3". The last number is added after the loop. An operator at the
	/// start or two in a row yields an empty number string.
	/// </summary>
	public void SetData(string data , ConditionType type)
    {
		

		int counter = 0;
		int lastPos = 0;
		string tmp = string.Empty;
		GameObject obj = null;

		for (counter = 0; counter < data.Length; counter++)
        {
			if (IsExpress (data [counter].ToString ()))
            {
				tmp = data.Substring (lastPos, counter - lastPos);

				obj = Instantiate (pResult);
				obj.transform.parent = this.transform;
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<ResultController> ().SetNumber (tmp);


				lastPos = counter + 1;
				obj = Instantiate (pExpres);
				obj.transform.parent = this.transform;
				obj.transform.localScale = Vector3.one;

				tmp = data.Substring (counter, 1);

				if (tmp == "+")
                {
					obj.GetComponent<ExpressionController> ().SetState (ExpressionType.Plus);
				}else if(tmp == "-")
                {
					obj.GetComponent<ExpressionController> ().SetState (ExpressionType.Sub);
				}else if(tmp == "/")
                {
					obj.GetComponent<ExpressionController> ().SetState (ExpressionType.Div);
				}else
                {
					obj.GetComponent<ExpressionController> ().SetState (ExpressionType.Mul);
				}

			}
        }

		tmp = data.Substring (lastPos, data.Length - lastPos);
		obj = Instantiate (pResult);
		obj.transform.parent = this.transform;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<ResultController> ().SetNumber (tmp);

		// Runs after every piece exists, so each one receives the condition.
		SetCondition (type);

		GetResultNumber ();
	}

	bool IsExpress(string check)
    {
		if (check == "+" || check == "-" || check == "/" ||check == "*") {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sums the minimum widths of all children, active or not, and also writes the total to the
	/// LayoutElement if there is one.
	/// </summary>
	public float GetMinWidth()
    {
		float dMinWidth = 0.0f;
		
        foreach (Transform child in transform)
        {
            if (child.GetComponent<ResultController>())
            {
				dMinWidth += child.GetComponent<ResultController>().GetMinWidth();
            }
			if (child.GetComponent<ExpressionController>())
            {
				dMinWidth += child.GetComponent<ExpressionController>().GetMinWidth();
            }
        }
		if (this.GetComponent<LayoutElement>())
			this.GetComponent<LayoutElement>().minWidth = dMinWidth;

		return dMinWidth;
	}

	void SetCondition(ConditionType type)
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<ResultController>())
            {
                child.GetComponent<ResultController>().SetCondition(type);
            }
            if (child.GetComponent<ExpressionController>())
            {
                child.GetComponent<ExpressionController>().SetCondition(type);
            }
        }
    }

	/// <summary>
	/// Rebuilds the text from the children in order and evaluates it; for example, 12, Plus, 3
	/// gives "12+3", which evaluates to 15. Returns -1 as soon as any number reads -1 or any
	/// operator reads None.
	/// </summary>
	public float GetResultNumber()
    {
		float dResult = 0.0f;
		string strNumber = string.Empty;

		ExpressionType type = ExpressionType.None;

        foreach (Transform child in transform)
        {
            if (child.GetComponent<ResultController>())
            {
				if (child.GetComponent<ResultController>().GetNumber() == -1)
                {
					return -1.0f;
                }
				strNumber += child.GetComponent<ResultController>().GetNumber().ToString();
            }
            if (child.GetComponent<ExpressionController>())
            {
                type = child.GetComponent<ExpressionController>().GetExpression();
				switch (type)
                {
					case ExpressionType.Div:
						strNumber += "/";
						break;
					case ExpressionType.Mul:
						strNumber += "*";
						break;
					case ExpressionType.Plus:
						strNumber += "+";
						break;
					case ExpressionType.Sub:
						strNumber += "-";
						break;
					case ExpressionType.None:
						return -1.0f;
				}
            }
        }

		dResult = (float)MathParser.EvalExpression(strNumber.ToCharArray());

		return dResult;
	}

	/// <summary>
	/// Builds the same text as GetResultNumber, but from each child's ByCode getters.
	/// </summary>
	public float GetResultNumberByCode()
    {
		float dResult = 0.0f;
		string strNumber = string.Empty;

		ExpressionType type = ExpressionType.None;

        foreach (Transform child in transform)
        {
            if (child.GetComponent<ResultController>())
            {
				if (child.GetComponent<ResultController>().GetNumberByCode() == -1)
                {
					return -1.0f;
                }
				strNumber += child.GetComponent<ResultController>().GetNumberByCode().ToString();
            }
            if (child.GetComponent<ExpressionController>())
            {
                type = child.GetComponent<ExpressionController>().GetExpressionByCode();
				switch (type)
                {
					case ExpressionType.Div:
						strNumber += "/";
						break;
					case ExpressionType.Mul:
						strNumber += "*";
						break;
					case ExpressionType.Plus:
						strNumber += "+";
						break;
					case ExpressionType.Sub:
						strNumber += "-";
						break;
					case ExpressionType.None:
						return -1.0f;
				}
            }
        }

		dResult = (float)MathParser.EvalExpression(strNumber.ToCharArray());

		return dResult;
	}

	/// <summary>
	/// Only active children contribute. Results follow child order and are not deduplicated.
	/// GetCanAddLines and GetCanAddMoveLines work the same way.
	/// </summary>
	public List<LineController> GetCanRemoveLines()
    {
		List<LineController> listResult = new List<LineController>();
		List<LineController> tmps = null;

        foreach (Transform child in transform)
        {
			if (child.gameObject.activeSelf)
            {
				if (child.GetComponent<ResultController>())
				{
					tmps = child.GetComponent<ResultController>().GetCanRemoveLines();
					listResult.AddRange(tmps);
				}
				if (child.GetComponent<ExpressionController>())
				{
					tmps = child.GetComponent<ExpressionController>().GetCanRemoveLines();
					listResult.AddRange(tmps);
				}
			}
        }

		return listResult;
	}

	public List<LineController> GetCanAddLines()
    {
		List<LineController> listResult = new List<LineController>();
		List<LineController> tmps = null;

        foreach (Transform child in transform)
        {
			if (child.gameObject.activeSelf) {
				if (child.GetComponent<ResultController> ()) {
					tmps = child.GetComponent<ResultController> ().GetCanAddLines ();
					listResult.AddRange (tmps);
				}
				if (child.GetComponent<ExpressionController> ()) {
					tmps = child.GetComponent<ExpressionController> ().GetCanAddLines ();
					listResult.AddRange (tmps);
				}
			}
        }

		return listResult;
	}

	public List<LineController> GetCanAddMoveLines()
    {
		List<LineController> listResult = new List<LineController>();
		List<LineController> tmps = null;

        foreach (Transform child in transform)
        {
			if (child.gameObject.activeSelf) {
				if (child.GetComponent<ResultController> ()) {
					tmps = child.GetComponent<ResultController> ().GetCanAddMoveLines ();
					listResult.AddRange (tmps);
				}
				if (child.GetComponent<ExpressionController> ()) {
					tmps = child.GetComponent<ExpressionController> ().GetCanAddMoveLines ();
					listResult.AddRange (tmps);
				}
			}
        }

		return listResult;
	}


	/// <summary>
	/// Builds the same text as GetResultNumberByCode without evaluating it, and returns "unknow"
	/// wherever that method returns -1.
	/// </summary>
	public string GetText()
    {
		string result = string.Empty;
		ExpressionType type = ExpressionType.None;

        foreach (Transform child in transform)
        {
			if (child.GetComponent<ResultController>())
			{
				if (child.GetComponent<ResultController>().GetNumberByCode() == -1)
				{
					return "unknow";
				}
				result += child.GetComponent<ResultController>().GetNumberByCode().ToString();
			}
			if (child.GetComponent<ExpressionController>())
			{
				type = child.GetComponent<ExpressionController>().GetExpressionByCode();
				switch (type)
				{
					case ExpressionType.Div:
						result += "/";
						break;
					case ExpressionType.Mul:
						result += "*";
						break;
					case ExpressionType.Plus:
						result += "+";
						break;
					case ExpressionType.Sub:
						result += "-";
						break;
					case ExpressionType.None:
						return "unknow";
				}
			}
		}

		return result;
	}
}
