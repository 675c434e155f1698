/*
 * Base behaviour for one puzzle. LoadData parses the puzzle's condition, Start looks up the stock
 * and map objects by name, and the virtual check, hint and description methods are left for
 * subclasses. CheckResult passes only when both CheckEqual and the condition check chosen by
 * Condition.type pass. OnHanleHelpTrigger compares the stock count, or the number of lines that
 * became Active, against Condition.num1, then updates the map's counter text and broadcasts a help
 * trigger when they match. Condition stays null until LoadData or DrawHint runs, so every method
 * that reads it needs one of them called first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleController : MonoBehaviour
{
    private ConditionParse condition;
    public ConditionParse Condition { get { return condition; } }

    private GameObject pStock;

    private GameObject pMap;
    public GameObject Map { get { return pMap; } }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        pStock = GameObject.Find("STOCK_CONTROLLER");

        pMap = GameObject.Find("MAP_CONTROLLER");
    }

    public virtual void Update()
    {
    }

    public virtual void LoadData(DetailModel detail)
    {
        condition = new ConditionParse(detail.condition);
    }

    /// <summary>
    /// The base CheckEqual returns false, so this returns false unless a subclass overrides
    /// CheckEqual.
    /// </summary>
    public bool CheckResult()
    {
        if (!CheckCondition() || !CheckEqual())
        {
            return false;
        }

        return true;
    }
    
    public bool CheckCondition()
    {
        // A Condition.type other than Add, Remove or Move falls through to false.
        switch (Condition.type)
        {
            case ConditionType.Add:
                return CheckCondiAdd();
            case ConditionType.Remove:
                return CheckCondiRemove();
            case ConditionType.Move:
                return CheckCondiMove();
        }

        return false;
    }

    public virtual bool CheckEqual()
    {
        return false;
    }

    public virtual string GetDescribe()
    {
        return string.Empty;
    }

    public virtual bool CheckCondiAdd()
    {
        return true;
    }

    public virtual bool CheckCondiRemove()
    {
        return false;
    }

    public virtual bool CheckCondiMove()
    {
        return false;
    }

    public virtual void GetHint()
    {
    }

    /// <summary>
    /// Replaces Condition with the hint's condition, so later checks and help triggers use it.
    /// </summary>
    public virtual void DrawHint(DetailModel hint)
    {
        condition = new ConditionParse(hint.condition);
    }

    /// <summary>
    /// Looks the stock object up again if Start has not run yet. The scene must contain an object
    /// named STOCK_CONTROLLER that carries a StockController.
    /// </summary>
    public int GetNumStock()
    {
        if (pStock == null)
        {
            pStock = GameObject.Find("STOCK_CONTROLLER");
        }

        return pStock.GetComponent<StockController>().GetNumLine();
    }

    public virtual List<ItemHelpModel> GetItemHelps()
    {
        return null;
    }

    public virtual string GetTextHint()
    {
        return string.Empty;
    }

    public void OnHanleHelpTrigger()
    {
        switch (Condition.type)
        {
            // For Add, the counter shows num1 minus the stock count. For example, num1 3 with a
            // stock count of 1 shows 2, and help fires once the stock count is 0.
            case ConditionType.Add:
                if (pMap != null)
                {
                    pMap.GetComponent<MapController>().SetTextNumCondi(Condition.num1 - GetNumStock());
                }

                if (GetNumStock() == 0)
                {
                    CSingleton<CEventDispatcher>.Instance.BroadcastTriggerHelp();
                }
                break;
            // For Remove, the counter shows the stock count itself, and help fires when it equals
            // num1.
            case ConditionType.Remove:
                if (pMap != null)
                {
                    pMap.GetComponent<MapController>().SetTextNumCondi(GetNumStock());
                }

                if (GetNumStock() == Condition.num1)
                {
                    CSingleton<CEventDispatcher>.Instance.BroadcastTriggerHelp();
                }
                break;
            // For Move, once the count of newly Active lines reaches num1, lines whose Active
            // still equals FirstAct are locked; any other count unlocks them. Lines already
            // changed are not touched either way.
            case ConditionType.Move:
                int num = GetMoveInChild(transform);
                
                if (pMap != null)
                {
                    pMap.GetComponent<MapController>().SetTextNumCondi(num);
                }

                if (num == Condition.num1)
                {
                    SetInteractiveChild(transform, false);
                    CSingleton<CEventDispatcher>.Instance.BroadcastTriggerHelp();
                }
                else
                {
                    SetInteractiveChild(transform, true);
                }

                break;
        }
    }

    /// <summary>
    /// Walks the hierarchy. A child with a LineController is counted when it is interactable,
    /// Active and not FirstAct, and its own children are not visited. A child without a
    /// LineController is searched recursively, so two nested digit objects with one such line each
    /// give 2.
    /// </summary>
    public int GetMoveInChild(Transform parent)
    {
        if (parent.childCount < 1)
        {
            return 0;
        }

        int number = 0;

        foreach (Transform trans in parent)
        {
            if (trans.GetComponent<LineController>())
            {
                if (!trans.GetComponent<LineController>().IsInteractable())
                {
                    continue;
                }
                if (!trans.GetComponent<LineController>().FirstAct && trans.GetComponent<LineController>().Active)
                {
                    number++;
                }
            }
            else
            {
                number += GetMoveInChild(trans);
            }
        }

        return number;
    }

    /// <summary>
    /// Same walk as GetMoveInChild, but it changes only lines whose Active still equals FirstAct.
    /// Lines whose state differs from FirstAct keep their current interactability.
    /// </summary>
    void SetInteractiveChild(Transform parent, bool value)
    {
        if (parent.childCount < 1)
        {
            return;
        }

        foreach (Transform trans in parent)
        {
            if (trans.GetComponent<LineController>())
            {
                if (trans.GetComponent<LineController>().FirstAct == trans.GetComponent<LineController>().Active)
                {
                    trans.GetComponent<LineController>().IsInteractable(value);
                }
            }
            else
            {
                SetInteractiveChild(trans, value);
            }
        }
    }
}
