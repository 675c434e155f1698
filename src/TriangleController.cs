/*
 * Builds a grid of line objects from a TriangleParse of the level data, then judges whether the
 * lit lines form the number of triangles that Condition asks for. LoadData and DrawHint both fill
 * two arrays: lineCols holds the LTT_0 lines and lineRows holds the LTT_60/LTT_120 lines. The
 * triangle finders read these arrays by index to collect the three sides of every triangle of
 * every size. Counting fills listLineOke as a side effect, so any check of whether each lit line
 * lies on a triangle must run right after a count on the same state. Each judging method has a
 * ByCode twin that reads a line's Code instead of Active. The hint search toggles lines with
 * AddByCode/RemoveByCode, tests each combination with CheckEqualByCode, and GetTextHint turns the
 * Codes into a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
public class TriangleController : PuzzleController
{
    public GameObject linePrefab;
    /// <summary>
    /// Indexed [row, column] and sized (parse.row + 1) by parse.col. A slot stays null where the
    /// parsed cols value is -1, so every reader must skip nulls. Column j sits at x = 190·(j −
    /// (cols−1)/2)·√3/2, and odd columns are raised half a 190 step (95) above even ones.
    /// </summary>
    GameObject[,] lineCols;
    /// <summary>
    /// Sized 2·(parse.row + 1) by parse.col − 1, with every slot filled. Column c lies halfway
    /// between lineCols columns c and c+1, and rows step 95 units downward, so two lineRows slots
    /// span the height of one lineCols slot.
    /// </summary>
    GameObject[,] lineRows;

    /// <summary>
    /// Lines found on at least one complete triangle during the last count, with duplicates removed
    /// by SetListLineOke. The counters only ever append, so CheckEqual, CheckEqualByCode and
    /// GetItemHelps clear it before counting.
    /// </summary>
    List<GameObject> listLineOke = new List<GameObject> (); 

    public override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void LoadData(DetailModel detail)
    {
        base.LoadData(detail);
        // TriangleParse supplies the grid size (row, col) and a value per slot in cols and rows. A
        // cols value of -1 means no line exists there; any other value is passed on to SetData.
        TriangleParse parse = new TriangleParse(detail.expression, detail.matrix);
        lineCols = new GameObject[parse.row + 1, parse.col];
        lineRows = new GameObject[(parse.row + 1) * 2, parse.col - 1];
        Vector2 pos = Vector2.zero;
        for (int rows = 0; rows < lineCols.GetLength(0); rows++)
        {
            for (int cols = 0; cols < lineCols.GetLength(1); cols++)
            {
                if (parse.cols[rows, cols] != -1)
                {
                    lineCols[rows, cols] = Instantiate(linePrefab);
                    lineCols[rows, cols].transform.parent = transform;
                    lineCols[rows, cols].transform.localScale = Vector2.one;
                    // Example with 3 rows and 3 columns: column 0 gets x = 190·(0 − 1)·0.866 ≈
                    // −164.5. Row 0 gets y = 190·(1.5 − 0 − 1) = 95 in an even column and 190·(1.5
                    // − 0.5) = 190 in an odd one.
                    if (cols % 2 == 0)
                    {
                        pos = new Vector2(190f * (cols - (lineCols.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                            190f * (lineCols.GetLength(0) * 0.5f - rows - 1));
                    }
                    else
                    {
                        pos = new Vector2(190f * (cols - (lineCols.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                            190f * (lineCols.GetLength(0) * 0.5f - rows - 0.5f));
                    }
                    // Only the lineCols calls guard the LineTriangle lookup. The lineRows loop
                    // below dereferences it directly, so linePrefab must carry a LineTriangle.
                    if (lineCols[rows, cols].GetComponent<LineTriangle>())
                        lineCols[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_0, parse.cols[rows, cols]);
                }
                else
                {
                    lineCols[rows, cols] = null;
                }
            }
        }
        // Unlike lineCols, every lineRows slot is created whatever its parsed value.
        for (int rows = 0; rows < lineRows.GetLength(0); rows++)
        {
            for (int cols = 0; cols < lineRows.GetLength(1); cols++)
            {
                lineRows[rows, cols] = Instantiate(linePrefab);
                lineRows[rows, cols].transform.parent = transform;
                lineRows[rows, cols].transform.localScale = Vector2.one;
                // x uses the lineRows column count, which centres these columns between the
                // lineCols columns. y starts at 190·(rows−1)/4 and drops 95 per row. Example with
                // 6 rows: row 0 sits at 237.5 and row 5 at −237.5.
                pos = new Vector2(190f * (cols - (lineRows.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                    190f * ((lineRows.GetLength(0) - 1) * 0.25f - rows * 0.5f));
                // The type follows parity: LTT_60 when the row and column parities differ, LTT_120
                // when they match. Example: (0,0) and (1,1) are LTT_120, while (1,0) and (0,1) are
                // LTT_60.
                if (rows % 2 != 0 || cols % 2 != 0)
                {
                    if (rows % 2 != 0 && cols % 2 != 0)
                    {
                        lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_120, parse.rows[rows, cols]);
                    }
                    else
                    {
                        lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_60, parse.rows[rows, cols]);
                    }
                }
                else
                {
                    lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_120, parse.rows[rows, cols]);
                }
            }
        }
        // Example: row 2 and col 3 give a width of 430 and a height of 620.
        float width = (parse.col - 1) * 190 + 50;
        float height = (parse.row + 1) * 190 + 50;
        // The panel is resized only when this object has an Image.
        if (GetComponent<Image>())
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }

        // Panels taller than 480 are scaled down to 480, and each line's touch area is widened by
        // the inverse of that ratio. Example: a height of 620 gives a ratio of ≈ 0.774 and an area
        // of 1.4 / 0.774 ≈ 1.81.
        if (height > 480)
        {
            float ratio = 480 / height;
            transform.localScale = Vector3.one * ratio;
            // Assigning LineTriangle components to a LineController array relies on LineTriangle
            // deriving from LineController.
            LineController[] listLine = GetComponentsInChildren<LineTriangle>();
            foreach (LineController item in listLine)
            {
                item.SetAreaTouch(1.4f / ratio);
            }
        }

        // In Remove puzzles only lit lines can be tapped; in Add puzzles only unlit ones. Any
        // other type, such as Move, leaves the interactable state untouched here.
        LineController ctrl = null;
        foreach (var item in lineCols)
        {
            if (item == null) { continue; }

            ctrl = item.GetComponent<LineTriangle>();
            if (ctrl != null)
            {
                switch (Condition.type)
                {
                    case ConditionType.Remove:
                        ctrl.IsInteractable(ctrl.Active);
                        break;
                    case ConditionType.Add:
                        ctrl.IsInteractable(!ctrl.Active);
                        break;
                    default:
                        break;
                }
            }
        }
        foreach (var item in lineRows)
        {
            if (item == null) { continue; }

            // This lookup asks for LineController rather than LineTriangle, so any LineController
            // on a lineRows object gets the same rule.
            ctrl = item.GetComponent<LineController>();
            if (ctrl != null)
            {
                switch (Condition.type)
                {
                    case ConditionType.Remove:
                        ctrl.IsInteractable(ctrl.Active);
                        break;
                    case ConditionType.Add:
                        ctrl.IsInteractable(!ctrl.Active);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Passes when three things hold: every lit line lies on a counted triangle, the size rule
    /// holds if Condition.isEqual is set, and the total count equals Condition.num2. The count runs
    /// first because it fills listLineOke, which IsPartOfTriangle reads. Both directions and all
    /// sizes add to the total, so triangles nested inside larger ones each count.
    /// </summary>
    public override bool CheckEqual()
    {
        listLineOke.Clear();
        List<int> counterTriangle = CounterTriangle();

        if (!IsPartOfTriangle())
        {
            return false;
        }

        if (Condition.isEqual && !CheckSameSize(counterTriangle))
        {
            return false;
        }
        if (GetSumTriangle(counterTriangle) != Condition.num2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes only when GetNumStock returns 0.
    /// </summary>
    public override bool CheckCondiAdd()
    {
        if (GetNumStock() != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes only when GetNumStock equals Condition.num1.
    /// </summary>
    public override bool CheckCondiRemove()
    {
        if (GetNumStock() != Condition.num1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Needs GetNumStock to be 0 or below and exactly Condition.num1 lines counted by GetNumAdd.
    /// </summary>
    public override bool CheckCondiMove()
    {
        if (GetNumStock() > 0)
        {
            return false;
        }
        if (GetNumAdd() == Condition.num1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when every line in obs is Active; an empty list passes. Each entry must be non-null and
    /// carry a LineTriangle, since both are dereferenced.
    /// </summary>
    bool IsFilledLines(List<GameObject> obs)
    {
        foreach (var ob in obs)
        {
            if (!ob.GetComponent<LineTriangle>().Active)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Code-based twin of IsFilledLines: every line's Code must be "1", and an empty list passes.
    /// </summary>
    bool IsFilledLinesByCode(List<GameObject> obs)
    {
        foreach (var ob in obs)
        {
            if (ob.GetComponent<LineTriangle>().Code != "1")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Two objects denote the same line when Row, Col and Type all match. Type keeps a lineCols
    /// entry (LTT_0) apart from the lineRows entry with the same indices.
    /// </summary>
    bool IsEqualLine(GameObject obA, GameObject obB)
    {
        if (obA.GetComponent<LineTriangle>().Row == obB.GetComponent<LineTriangle>().Row &&
           obA.GetComponent<LineTriangle>().Col == obB.GetComponent<LineTriangle>().Col &&
           obA.GetComponent<LineTriangle>().Type == obB.GetComponent<LineTriangle>().Type)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as IsEqualLine, used by the Code-based path.
    /// </summary>
    bool IsEqualLineByCode(GameObject obA, GameObject obB)
    {
        if (obA.GetComponent<LineTriangle>().Row == obB.GetComponent<LineTriangle>().Row &&
           obA.GetComponent<LineTriangle>().Col == obB.GetComponent<LineTriangle>().Col &&
           obA.GetComponent<LineTriangle>().Type == obB.GetComponent<LineTriangle>().Type)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Appends each line of list that listLineOke does not already hold, matching by IsEqualLine,
    /// so a side shared by several triangles is stored once. The cost grows with the list size
    /// times the number of stored lines.
    /// </summary>
    void SetListLineOke(List<GameObject> list)
    {
        bool isExist = false;
        for (int i = 0; i < list.Count; i++)
        {
            isExist = false;
            foreach (var item in listLineOke)
            {
                if (IsEqualLine(list[i], item))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                listLineOke.Add(list[i]);
            }
        }
    }

    /// <summary>
    /// Code-path twin of SetListLineOke, with the same removal of duplicates.
    /// </summary>
    void SetListLineOkeByCode(List<GameObject> list)
    {
        bool isExist = false;
        for (int i = 0; i < list.Count; i++)
        {
            isExist = false;
            foreach (var item in listLineOke)
            {
                if (IsEqualLineByCode(list[i], item))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                listLineOke.Add(list[i]);
            }
        }
    }

    /// <summary>
    /// Returns the 3·delta segments of a triangle. Its upright side is lineCols column col, rows
    /// row to row+delta−1. Its two slanted sides run through lineRows columns col to col+delta−1,
    /// toward higher x. Each step i adds one upright segment plus one segment of each slant; one
    /// slant's index rises with i and the other's falls, so they meet. Example: row 0, col 0, delta
    /// 2 gives lineCols[0,0] and [1,0], plus lineRows[1,0], [4,0], [2,1] and [3,1].
    /// </summary>
    List<GameObject> GetTriangleRight(int row, int col, int delta)
    {
        List<GameObject> obs = new List<GameObject>();
        for (int i = 0; i < delta; i++)
        {
            obs.Add(lineCols[row + i, col]);

            // Odd columns sit half a step higher, so their slant indices start one lineRows row
            // earlier. Example: row 0, col 1, delta 1 gives lineCols[0,1], lineRows[0,1] and
            // lineRows[1,1].
            if (col % 2 == 0)
            {
                obs.Add(lineRows[row * 2 + 1 + i, col + i]);
                obs.Add(lineRows[delta * 2 - i + row * 2, col + i]);
            }
            else
            {
                obs.Add(lineRows[row * 2 + i, col + i]);
                obs.Add(lineRows[delta * 2 - i + row * 2 - 1, col + i]);
            }
        }
        return obs;
    }

    /// <summary>
    /// Same index walk as GetTriangleRight, used by the Code path.
    /// </summary>
    List<GameObject> GetTriangleRightByCode(int row, int col, int delta)
    {
        List<GameObject> obs = new List<GameObject>();
        for (int i = 0; i < delta; i++)
        {
            obs.Add(lineCols[row + i, col]);

            if (col % 2 == 0)
            {
                obs.Add(lineRows[row * 2 + 1 + i, col + i]);
                obs.Add(lineRows[delta * 2 - i + row * 2, col + i]);
            }
            else
            {
                obs.Add(lineRows[row * 2 + i, col + i]);
                obs.Add(lineRows[delta * 2 - i + row * 2 - 1, col + i]);
            }
        }
        return obs;
    }

    /// <summary>
    /// Returns one count per size delta, from 1 up to the lineCols column count, stored at index
    /// delta−1. Each count covers the GetTriangleRight triangles whose sides are all Active, and
    /// their lines are added to listLineOke. Row i stops at rows−delta so the upright side fits.
    /// Column j stays below columns−delta so the slants fit inside lineRows. For delta equal to the
    /// column count no column qualifies, so that last entry is always 0.
    /// </summary>
    List<int> CounterTriangleRight()
    {
        List<int> counter = new List<int>();

        int maxCol = lineCols.GetLength(1);
        int count = 0;
        List<GameObject> obs = new List<GameObject>();
        for (int delta = 1; delta <= maxCol; delta++)
        {
            count = 0;
            for (int i = 0; i <= lineCols.GetLength(0) - delta; i++)
            {
                for (int j = 0; j < lineCols.GetLength(1) - delta; j++)
                {
                    // A missing bottom slot of the upright side rules the spot out. An unlit top
                    // segment is a quick reject before all sides are gathered.
                    if (lineCols[i + delta - 1, j] == null)
                    {
                        continue;
                    }
                    if (lineCols[i, j].GetComponent<LineTriangle>())
                    {
                        if (!lineCols[i, j].GetComponent<LineTriangle>().Active)
                        {
                            continue;
                        }
                    }
                    obs.Clear();
                    obs = GetTriangleRight(i, j, delta);
                    if (IsFilledLines(obs))
                    {
                        SetListLineOke(obs);
                        count++;
                    }
                }
            }
            counter.Add(count);
        }
        return counter;
    }

    /// <summary>
    /// Same scan as CounterTriangleRight, except that a side counts as present when its Code is
    /// "1".
    /// </summary>
    List<int> CounterTriangleRightByCode()
    {
        List<int> counter = new List<int>();

        int maxCol = lineCols.GetLength(1);
        int count = 0;
        List<GameObject> obs = new List<GameObject>();
        for (int delta = 1; delta <= maxCol; delta++)
        {
            count = 0;
            for (int i = 0; i <= lineCols.GetLength(0) - delta; i++)
            {
                for (int j = 0; j < lineCols.GetLength(1) - delta; j++)
                {
                    if (lineCols[i + delta - 1, j] == null)
                    {
                        continue;
                    }
                    if (lineCols[i, j].GetComponent<LineTriangle>())
                    {
                        if (lineCols[i, j].GetComponent<LineTriangle>().Code != "1")
                        {
                            continue;
                        }
                    }
                    obs.Clear();
                    obs = GetTriangleRightByCode(i, j, delta);
                    if (IsFilledLinesByCode(obs))
                    {
                        SetListLineOkeByCode(obs);
                        count++;
                    }
                }
            }
            counter.Add(count);
        }
        return counter;
    }

    /// <summary>
    /// Mirror of GetTriangleRight: the same upright side in lineCols column col, but with the
    /// slants in lineRows columns col−1 down to col−delta, so the triangle lies toward lower x.
    /// Example: row 0, col 1, delta 1 gives lineCols[0,1], lineRows[0,0] and lineRows[1,0].
    /// </summary>
    List<GameObject> GetTriangleLeft(int row, int col, int delta)
    {
        List<GameObject> obs = new List<GameObject>();
        for (int i = 0; i < delta; i++)
        {
            obs.Add(lineCols[row + i, col]);
            if (col % 2 == 0)
            {
                obs.Add(lineRows[row * 2 + 1 + i, col - i - 1]);
                obs.Add(lineRows[delta * 2 - i + row * 2, col - i - 1]);
            }
            else
            {
                obs.Add(lineRows[row * 2 + i, col - i - 1]);
                obs.Add(lineRows[delta * 2 - i + row * 2 - 1, col - i - 1]);
            }
        }
        return obs;
    }

    /// <summary>
    /// Same index walk as GetTriangleLeft, used by the Code path.
    /// </summary>
    List<GameObject> GetTriangleLeftByCode(int row, int col, int delta)
    {
        List<GameObject> obs = new List<GameObject>();
        for (int i = 0; i < delta; i++)
        {
            obs.Add(lineCols[row + i, col]);
            if (col % 2 == 0)
            {
                obs.Add(lineRows[row * 2 + 1 + i, col - i - 1]);
                obs.Add(lineRows[delta * 2 - i + row * 2, col - i - 1]);
            }
            else
            {
                obs.Add(lineRows[row * 2 + i, col - i - 1]);
                obs.Add(lineRows[delta * 2 - i + row * 2 - 1, col - i - 1]);
            }
        }
        return obs;
    }

    /// <summary>
    /// Counts the way CounterTriangleRight does, but scans columns from the last down to delta so
    /// that col−delta stays at 0 or above. At delta equal to the column count the loop runs no
    /// times, so that entry is 0.
    /// </summary>
    List<int> CounterTriangleLeft()
    {
        List<int> counter = new List<int>();

        int maxCol = lineCols.GetLength(1);
        int count = 0;
        List<GameObject> obs = new List<GameObject>();
        for (int delta = 1; delta <= maxCol; delta++)
        {
            count = 0;
            for (int i = 0; i <= lineCols.GetLength(0) - delta; i++)
            {
                for (int j = lineCols.GetLength(1) - 1; j >= delta; j--)
                {
                    if (lineCols[i + delta - 1, j] == null)
                    {
                        continue;
                    }
                    if (lineCols[i, j].GetComponent<LineTriangle>())
                    {
                        if (!lineCols[i, j].GetComponent<LineTriangle>().Active)
                        {
                            continue;
                        }
                    }
                    obs.Clear();
                    obs = GetTriangleLeft(i, j, delta);
                    if (IsFilledLines(obs))
                    {
                        SetListLineOke(obs);
                        count++;
                    }
                }
            }
            counter.Add(count);
        }
        return counter;
    }

    /// <summary>
    /// Same scan as CounterTriangleLeft, with a side counting as present when its Code is "1".
    /// </summary>
    List<int> CounterTriangleLeftByCode()
    {
        List<int> counter = new List<int>();

        int maxCol = lineCols.GetLength(1);
        int count = 0;
        List<GameObject> obs = new List<GameObject>();
        for (int delta = 1; delta <= maxCol; delta++)
        {
            count = 0;
            for (int i = 0; i <= lineCols.GetLength(0) - delta; i++)
            {
                for (int j = lineCols.GetLength(1) - 1; j >= delta; j--)
                {
                    if (lineCols[i + delta - 1, j] == null)
                    {
                        continue;
                    }
                    if (lineCols[i, j].GetComponent<LineTriangle>())
                    {
                        if (lineCols[i, j].GetComponent<LineTriangle>().Code != "1")
                        {
                            continue;
                        }
                    }
                    obs.Clear();
                    obs = GetTriangleLeftByCode(i, j, delta);
                    if (IsFilledLinesByCode(obs))
                    {
                        SetListLineOkeByCode(obs);
                        count++;
                    }
                }
            }
            counter.Add(count);
        }
        return counter;
    }

    /// <summary>
    /// Adds the left and right counts size by size; both lists hold one entry per lineCols column.
    /// Example: right {2,1,0} and left {2,0,0} give {4,1,0}. Calling it also refills listLineOke
    /// from both scans.
    /// </summary>
    List<int> CounterTriangle()
    {
        List<int> list = new List<int>();
        List<int> counterRight = CounterTriangleRight();

        List<int> counterLeft = CounterTriangleLeft();

        for (int i = 0; i < counterLeft.Count; i++)
        {
            list.Add(counterLeft[i] + counterRight[i]);
        }
        return list;
    }

    /// <summary>
    /// Code-path twin of CounterTriangle; it also fills listLineOke.
    /// </summary>
    List<int> CounterTriangleByCode()
    {
        List<int> list = new List<int>();
        List<int> counterRight = CounterTriangleRightByCode();

        List<int> counterLeft = CounterTriangleLeftByCode();

        for (int i = 0; i < counterLeft.Count; i++)
        {
            list.Add(counterLeft[i] + counterRight[i]);
        }
        return list;
    }

    /// <summary>
    /// Accepts at most one size that has a nonzero count. Example: counts {4,0,0} pass, and counts
    /// {4,1,0} fail. An all-zero list passes.
    /// </summary>
    bool CheckSameSize(List<int> check)
    {
        int num = 0;
        foreach (var item in check)
        {
            if (item > 0)
            {
                num++;
            }
        }
        if (num > 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same rule as CheckSameSize, applied to Code-based counts.
    /// </summary>
    bool CheckSameSizeByCode(List<int> check)
    {
        int num = 0;
        foreach (var item in check)
        {
            if (item > 0)
            {
                num++;
            }
        }
        if (num > 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Total over all sizes: {4,1,0} sums to 5, and an empty list gives 0.
    /// </summary>
    int GetSumTriangle(List<int> check)
    {
        int sum = 0;
        foreach (var item in check)
        {
            sum = sum + item;
        }
        return sum;
    }
    int GetSumTriangleByCode(List<int> check)
    {
        int sum = 0;
        foreach (var item in check)
        {
            sum = sum + item;
        }
        return sum;
    }

    /// <summary>
    /// Walks the direct children of this object and fails at the first Active line missing from
    /// listLineOke. It is only meaningful right after a count has refilled that list. Unlit lines
    /// are ignored, so with no lit lines it returns true. Every child must carry a LineTriangle.
    /// </summary>
    bool IsPartOfTriangle()
    {
        bool isExist = false;
        foreach (Transform item in transform)
        {
            if (!item.GetComponent<LineTriangle>().Active) { continue; }

            isExist = false;
            foreach (var ob in listLineOke)
            {
                if (IsEqualLine(ob.gameObject, item.gameObject))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Code-path version: a child counts as lit when its Code is "1".
    /// </summary>
    bool IsPartOfTriangleByCode()
    {
        bool isExist = false;
        foreach (Transform item in transform)
        {
            if (item.GetComponent<LineTriangle>().Code != "1") { continue; }

            isExist = false;
            foreach (var ob in listLineOke)
            {
                if (IsEqualLineByCode(ob.gameObject, item.gameObject))
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts interactable child lines that are Active while FirstAct is false. Children without a
    /// LineTriangle are skipped.
    /// </summary>
    int GetNumAdd()
    {
        int num = 0;
        foreach (Transform item in transform)
        {
            if (item.GetComponent<LineTriangle>())
            {
                if (!item.GetComponent<LineTriangle>().IsInteractable())
                {
                    continue;
                }
                if (!item.GetComponent<LineTriangle>().FirstAct && item.GetComponent<LineTriangle>().Active)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Builds the help checklist: the triangle count against Condition.num2, the size rule only
    /// when isEqual is set, and the rule that every line lies on a triangle. The count runs first
    /// because IsPartOfTriangle reads the listLineOke it fills. Example: num2 of 3 with 2 found
    /// gives "Make 3 triangles (You have 2)." marked incorrect.
    /// </summary>
    public override List<ItemHelpModel> GetItemHelps()
    {
        List<ItemHelpModel> itemHelps = new List<ItemHelpModel>();
        listLineOke.Clear();
        List<int> counterTriangle = CounterTriangle();
        int sum = GetSumTriangle(counterTriangle);
        bool isCorrect = sum == Condition.num2;
        string contentHelp = "Make " + Condition.num2 + " triangle";
        if (Condition.num2 > 1)
            contentHelp += "s";
        contentHelp += " (You have " + sum + ").";
        itemHelps.Add(new ItemHelpModel(isCorrect, contentHelp));
        if (Condition.isEqual)
        {
            itemHelps.Add(new ItemHelpModel(CheckSameSize(counterTriangle), "All triangles are same size."));
        }
        itemHelps.Add(new ItemHelpModel(IsPartOfTriangle(), "All matches must be part of triangles."));
        return itemHelps;
    }

    /// <summary>
    /// Example: Move with num1 2, num2 4 and isEqual gives "Move 2 matches to get 4 triangles,all
    /// equal.", while a num1 of 1 keeps "match". With no Condition it returns an empty string.
    /// </summary>
    public override string GetDescribe()
    {
        string result = string.Empty;
        if (Condition == null) { return result; }

        switch (Condition.type)
        {
            case ConditionType.Add:
                result = "Add " + Condition.num1 + " match";
                break;
            case ConditionType.Remove:
                result = "Remove " + Condition.num1 + " match";
                break;
            case ConditionType.Move:
                result = "Move " + Condition.num1 + " match";
                break;
            default:
                break;
        }
        if (Condition.num1 > 1)
            result += "es";

        result += " to get " + Condition.num2 + " triangle";
        if (Condition.num2 > 1)
            result += "s";
        if (Condition.isEqual)
        {
            result += ",all equal.";
        }
        else
            result += ".";

        return result;
    }

    /// <summary>
    /// Starts a depth-first search over candidate lines at depth 1, with Condition.num1 steps. The
    /// returned result is discarded, but on success the Code changes of the winning combination
    /// stay in place. Move starts with its remove phase.
    /// </summary>
    public override void GetHint()
    {
        switch (Condition.type)
        {
            case ConditionType.Add:
                ResolvedAddHint(1, Condition.num1, GetCanAddLines());
                break;
            case ConditionType.Remove:
                ResolvedRemoveHint(1, Condition.num1, GetCanRemoveLines());
                break;
            case ConditionType.Move:
                ResolvedMoveHint(1, Condition.num1, GetCanRemoveLines(), false);
                break;
        }
    }

    /// <summary>
    /// Removes one candidate by Code at each depth until max removals are made, then tests
    /// CheckEqualByCode. On success it returns 1 at once without undoing, so the solved Code state
    /// remains. Otherwise each removal is reverted with AddByCode before the next candidate is
    /// tried. Returns 0 when no combination works.
    /// </summary>
    int ResolvedRemoveHint(int depth, int max, List<LineController> lines)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].RemoveByCode();
            if (depth == max)
            {
                if (CheckEqualByCode())
                {
                    return 1;
                }
            }
            else if (depth < max)
            {
                // The remaining candidates also keep those before i, so every ordering is tried
                // and one set can be tested more than once. With 3 candidates and max 2 that makes
                // 3·2 = 6 checks.
                List<LineController> list = new List<LineController>();
                list.AddRange(lines.GetRange(0, i));
                if (i + 1 < lines.Count)
                {
                    list.AddRange(lines.GetRange(i + 1, lines.Count - i - 1));
                }

                int result = ResolvedRemoveHint(depth + 1, max, list);
                if (result == 1)
                {
                    return 1;
                }
            }
            lines[i].AddByCode();
        }
        return 0;
    }

    /// <summary>
    /// Mirror of ResolvedRemoveHint: adds by Code, tests at depth max, and reverts with
    /// RemoveByCode when the branch fails.
    /// </summary>
    int ResolvedAddHint(int depth, int max, List<LineController> lines)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].AddByCode();
            if (depth == max)
            {
                if (CheckEqualByCode())
                {
                    return 1;
                }
            }
            else if (depth < max)
            {
                List<LineController> list = new List<LineController>();
                list.AddRange(lines.GetRange(0, i));
                if (i + 1 < lines.Count)
                {
                    list.AddRange(lines.GetRange(i + 1, lines.Count - i - 1));
                }

                int result = ResolvedAddHint(depth + 1, max, list);
                if (result == 1)
                {
                    return 1;
                }
            }
            lines[i].RemoveByCode();
        }
        return 0;
    }

    /// <summary>
    /// A move of max lines is searched as max removals followed by max additions. With isAdd false
    /// it removes. At depth max it takes targets from GetCanAddMoveLines and restarts at depth 1
    /// with isAdd true; in that phase, depth max runs CheckEqualByCode. Each step is undone with
    /// the opposite call unless a success propagates up, which leaves the whole move applied in
    /// Code.
    /// </summary>
    int ResolvedMoveHint(int depth, int max, List<LineController> lines, bool isAdd)
    {
        int result = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            if (isAdd)
            {
                lines[i].AddByCode();
            }
            else
            {
                lines[i].RemoveByCode();
            }

            if (depth == max)
            {
                if (isAdd)
                {
                    if (CheckEqualByCode())
                    {
                        return 1;
                    }
                }
                else
                {
                    // The add targets are gathered only after the removals are in place.
                    List<LineController> newlines = GetCanAddMoveLines();
                    result = ResolvedMoveHint(1, max, newlines, true);
                    if (result == 1)
                    {
                        return 1;
                    }
                }
            }
            else if (depth < max)
            {
                List<LineController> list = new List<LineController>();
                list.AddRange(lines.GetRange(0, i));
                if (i + 1 < lines.Count)
                {
                    list.AddRange(lines.GetRange(i + 1, lines.Count - i - 1));
                }

                result = ResolvedMoveHint(depth + 1, max, list, isAdd);
                if (result == 1)
                {
                    return 1;
                }
            }
            if (isAdd)
            {
                lines[i].RemoveByCode();
            }
            else
            {
                lines[i].AddByCode();
            }
        }
        return 0;
    }

    /// <summary>
    /// Direct children whose LineController reports IsCanRemoveByCode; children without one are
    /// skipped.
    /// </summary>
    public List<LineController> GetCanRemoveLines()
    {
        List<LineController> list = new List<LineController>();
        LineController linectrl = null;
        foreach (Transform item in transform)
        {
            linectrl = item.GetComponent<LineController>();
            if (linectrl != null && linectrl.IsCanRemoveByCode())
            {
                list.Add(linectrl);
            }
        }
        return list;
    }

    /// <summary>
    /// Direct children whose LineController reports IsCanAddByCode.
    /// </summary>
    public List<LineController> GetCanAddLines()
    {
        List<LineController> list = new List<LineController>();
        LineController linectrl = null;
        foreach (Transform item in transform)
        {
            linectrl = item.GetComponent<LineController>();
            if (linectrl != null && linectrl.IsCanAddByCode())
            {
                list.Add(linectrl);
            }
        }
        return list;
    }

    /// <summary>
    /// Direct children whose LineController reports IsCanAddMoveByCode; used for the add phase of a
    /// move.
    /// </summary>
    public List<LineController> GetCanAddMoveLines()
    {
        List<LineController> list = new List<LineController>();
        LineController linectrl = null;
        foreach (Transform item in transform)
        {
            linectrl = item.GetComponent<LineController>();
            if (linectrl != null && linectrl.IsCanAddMoveByCode())
            {
                list.Add(linectrl);
            }
        }
        return list;
    }

    /// <summary>
    /// Same sequence and rules as CheckEqual, judged on Code "1" so the hint search can test the
    /// states it sets with AddByCode/RemoveByCode. It also clears and refills listLineOke.
    /// </summary>
    bool CheckEqualByCode()
    {
        listLineOke.Clear();
        List<int> counterTriangle = CounterTriangleByCode();

        if (!IsPartOfTriangleByCode())
        {
            return false;
        }

        if (Condition.isEqual && !CheckSameSizeByCode(counterTriangle))
        {
            return false;
        }
        if (GetSumTriangleByCode(counterTriangle) != Condition.num2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Turns every line's Code into one comma-separated string. The order is lineCols column 0,
    /// lineRows column 0, lineCols column 1 and so on, ending with the last lineCols column.
    /// </summary>
    public override string GetTextHint()
    {
        string text = string.Empty;
        // lineCols codes are read column by column, top row first, skipping empty slots.
        for (int j = 0; j < lineCols.GetLength(1); j++)
        {
            for (int i = 0; i < lineCols.GetLength(0); i++)
            {
                if (lineCols[i, j] == null)
                {
                    continue;
                }
                var ctrl = lineCols[i, j].GetComponent<LineTriangle>();
                if (ctrl != null)
                {
                    text += ctrl.Code;
                }
            }
        }

        string textRow = string.Empty;
        for (int j = 0; j < lineRows.GetLength(1); j++)
        {
            for (int i = 0; i < lineRows.GetLength(0); i++)
            {
                if (lineRows[i, j] == null)
                {
                    continue;
                }
                var ctrl = lineRows[i, j].GetComponent<LineTriangle>();
                if (ctrl != null)
                {
                    textRow += ctrl.Code;
                }
            }
        }
        // Every lineRows column holds 2·delta codes, delta being the lineCols row count.
        int delta = lineCols.GetLength(0);
        string str = string.Empty;
        for (int i = 0; i < lineRows.GetLength(1); i++)
        {
            str = textRow.Substring(i * 2 * delta, 2 * delta);
            // The insert point is the codes of lineCols columns 0..i plus all earlier chunks. It
            // counts delta−1 codes for each even lineCols column and delta for each odd one.
            // Example with delta 3: chunk 0 goes at 2, and chunk 1 at 2 + 6 + 3 = 11.
            text = text.Insert((delta - 1) * (i + 1) + (i + 1) / 2 + i * delta * 2, str);
        }

        // Puts a comma after each character except the last, stepping by 2 over the growing
        // string, so each Code is taken as one character. Example: "101" becomes "1,0,1".
        for (int i = 1; i < text.Length; i += 2)
        {
            text = text.Insert(i, ",");
        }
        return text;
    }

    /// <summary>
    /// Rebuilds both grids from hint.hint the same way LoadData does, but without the touch-area or
    /// interactable setup, and recentres the panel. The grandparent RectTransform gets the scaled
    /// panel size plus an 80 margin, with a height of 560 once the panel is scaled to 480. Example:
    /// row 1, col 3 gives a 430 by 430 panel and a 510 by 510 grandparent.
    /// </summary>
    public override void DrawHint(DetailModel hint)
    {
        base.DrawHint(hint);
        TriangleParse parse = new TriangleParse(hint.expression, hint.hint);
        lineCols = new GameObject[parse.row + 1, parse.col];
        lineRows = new GameObject[(parse.row + 1) * 2, parse.col - 1];
        Vector2 pos = Vector2.zero;
        for (int rows = 0; rows < lineCols.GetLength(0); rows++)
        {
            for (int cols = 0; cols < lineCols.GetLength(1); cols++)
            {
                if (parse.cols[rows, cols] != -1)
                {
                    lineCols[rows, cols] = Instantiate(linePrefab);
                    lineCols[rows, cols].transform.parent = transform;
                    lineCols[rows, cols].transform.localScale = Vector3.one;
                    if (cols % 2 == 0)
                    {
                        pos = new Vector2(190f * (cols - (lineCols.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                            190f * (lineCols.GetLength(0) * 0.5f - rows - 1));
                    }
                    else
                    {
                        pos = new Vector2(190f * (cols - (lineCols.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                            190f * (lineCols.GetLength(0) * 0.5f - rows - 0.5f));
                    }
                    if (lineCols[rows, cols].GetComponent<LineTriangle>())
                        lineCols[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_0, parse.cols[rows, cols]);
                }
                else
                {
                    lineCols[rows, cols] = null;
                }
            }
        }
        for (int rows = 0; rows < lineRows.GetLength(0); rows++)
        {
            for (int cols = 0; cols < lineRows.GetLength(1); cols++)
            {
                lineRows[rows, cols] = Instantiate(linePrefab);
                lineRows[rows, cols].transform.parent = transform;
                lineRows[rows, cols].transform.localScale = Vector3.one;
                pos = new Vector2(190f * (cols - (lineRows.GetLength(1) - 1) * 0.5f) * 0.5f * Mathf.Sqrt(3),
                    190f * ((lineRows.GetLength(0) - 1) * 0.25f - rows * 0.5f));
                if (rows % 2 != 0 || cols % 2 != 0)
                {
                    if (rows % 2 != 0 && cols % 2 != 0)
                    {
                        lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_120, parse.rows[rows, cols]);
                    }
                    else
                    {
                        lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_60, parse.rows[rows, cols]);
                    }
                }
                else
                {
                    lineRows[rows, cols].GetComponent<LineTriangle>().SetData(pos, rows, cols, LineTriangleType.LTT_120, parse.rows[rows, cols]);
                }
            }
        }
        float width = (parse.col - 1) * 190 + 50;
        float height = (parse.row + 1) * 190 + 50;
        if (GetComponent<Image>())
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        if (height > 480)
        {
            float ratio = 480 / height;
            transform.localScale = Vector3.one * ratio;
            // Requires a parent and a grandparent, and the grandparent must have a RectTransform.
            transform.parent.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(width * ratio + 80, 560);
        }
        else
            transform.parent.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 80, height + 80);
    }
}
