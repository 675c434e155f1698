/*
 * Checks the game scene's rules in-process: most cases build a board from a level string with
 * InProcessGame.Board, may reshape its sticks with Shaped, then ask the map, puzzle, digit or
 * operator controllers for their verdict. A level string gives the kind (equation, square or
 * triangle), the expression or the size and matrix, and a condition such as move,1 or
 * remove,2,3,equal. The last tests call the condition and level parsers and MathParser directly,
 * with no board. Each test builds its own board rather than sharing one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game scene's moves, win, reset, help and hint, checked in-process on boards put on the map.</summary>
public class RulesTests
{
    /// <summary>
    /// Used where every stick of a square:2,2 board (twelve entries) or a triangle:2,2 board
    /// (eleven entries) starts set.
    /// </summary>
    const string Full2x2 = "1,1,1,1,1,1,1,1,1,1,1,1", FullTriangle = "1,1,1,1,1,1,1,1,1,1,1";

    static StockController Stock(MapController map)
    {
        return map.pStock.GetComponent<StockController>();
    }

    static PuzzleController Puzzle(MapController map)
    {
        return map.Puzzle.GetComponent<PuzzleController>();
    }

    /// <summary>
    /// VeA holds the part before the = sign, as the parser test at the end shows, so the digit and
    /// operator tests read the first expression here.
    /// </summary>
    static VeController LeftSide(MapController map)
    {
        return map.Puzzle.GetComponent<EquaitonController>().pVeA.GetComponent<VeController>();
    }

    /// <summary>
    /// Puts the level on the map and sets its sticks as they stand on the target board (the same level with
    /// another expression or matrix), with the stock moved as those taps would move it.
    /// </summary>
    static MapController Shaped(string level, string target)
    {
        // want holds the target's stick states in the order GetComponentsInChildren gives them;
        // index i must name the same stick on both boards, so the target has to lay out the same
        // sticks in the same order as the level.
        bool[] want = InProcessGame.Board(target).Puzzle.GetComponentsInChildren<LineController>().Select(l => l.Active).ToArray();
        var map = InProcessGame.Board(level);
        var sticks = map.Puzzle.GetComponentsInChildren<LineController>();
        // stock starts at the current count and follows what taps would do: each stick turned on
        // takes one, each turned off gives one back. For example, one stick on and one off, as a
        // single move, leaves it where it began.
        int stock = Stock(map).GetNumLine();
        for (int i = 0; i < sticks.Length; i++)
        {
            if (sticks[i].Active == want[i]) continue;
            stock += want[i] ? -1 : 1;
            // SetState changes the stick without a tap, which is why the stock is worked out by
            // hand here.
            sticks[i].SetState(want[i]);
        }
        Stock(map).AddLines(stock);
        return map;
    }

    /// <summary>
    /// Reading the rows: an add tap needs a stick in stock on add and move levels, but not on
    /// remove,2; a remove tap is refused once the stock holds the condition's count (2 on remove,2,
    /// 1 on move,1), and on add,1 it is allowed even with an empty stock.
    /// </summary>
    [Theory]
    [InlineData("add,1", 1, true, true)]
    [InlineData("add,1", 0, true, false)]
    [InlineData("add,1", 0, false, true)]
    [InlineData("remove,2", 1, false, true)]
    [InlineData("remove,2", 2, false, false)]
    [InlineData("remove,2", 2, true, true)]
    [InlineData("move,1", 0, true, false)]
    [InlineData("move,1", 0, false, true)]
    [InlineData("move,1", 1, true, true)]
    [InlineData("move,1", 1, false, false)]
    public void CanClickFollowsTheRuleAndTheStock(string condition, int inStock, bool isAdd, bool allowed)
    {
        var map = InProcessGame.Board("equation:3-1=4:" + condition);
        Stock(map).AddLines(inStock);

        Assert.Equal(allowed, map.CanClick(isAdd));
    }

    /// <summary>
    /// Solved needs both the move count met and a right board: 6+4=4 turned into 9+4=4 uses its one
    /// move but 9+4 is not 4, and 8-1=9 is false while 9-1=8 is true. For squares and triangles the
    /// second number is how many shapes to make, and equal asks that they all be one size.
    /// </summary>
    [Theory]
    [InlineData("equation:6+4=4:move,1", "equation:0+4=4:move,1", true)]
    [InlineData("equation:6+4=4:move,1", "equation:6+4=4:move,1", false)]
    [InlineData("equation:6+4=4:move,1", "equation:9+4=4:move,1", false)]
    [InlineData("equation:3-1=4:add,1", "equation:3+1=4:add,1", true)]
    [InlineData("equation:8-1=8:remove,1", "equation:9-1=8:remove,1", true)]
    [InlineData("equation:8-1=8:remove,1", "equation:8-1=9:remove,1", false)]
    [InlineData("square:2,1:1,1,1,1,1,1,0:add,1,2", "square:2,1:1,1,1,1,1,1,1:add,1,2", true)]
    [InlineData("square:2,2:" + Full2x2 + ":remove,2,2", "square:2,2:1,1,1,1,1,0,1,1,0,1,1,1:remove,2,2", true)]
    [InlineData("square:2,2:" + Full2x2 + ":remove,2,2", "square:2,2:0,1,1,1,1,1,1,1,1,1,1,0:remove,2,2", false)]
    [InlineData("square:2,2:1,1,1,1,1,1,1,1,0,1,1,0:move,1,2", "square:2,2:1,1,1,1,1,0,1,1,0,1,1,1:move,1,2", true)]
    [InlineData("square:2,2:" + Full2x2 + ":remove,2,3,equal", "square:2,2:1,1,1,1,1,1,1,0,1,1,0,1:remove,2,3,equal", true)]
    [InlineData("triangle:2,2:1,1,1,1,1,1,1,1,1,0,1:add,1,5", "triangle:2,2:" + FullTriangle + ":add,1,5", true)]
    [InlineData("triangle:2,2:" + FullTriangle + ":remove,1,4", "triangle:2,2:0,1,1,1,1,1,1,1,1,1,1:remove,1,4", true)]
    [InlineData("triangle:2,2:1,1,1,1,1,1,1,1,1,1,0:move,1,4", "triangle:2,2:0,1,1,1,1,1,1,1,1,1,1:move,1,4", true)]
    [InlineData("triangle:1,1:1,1,1,1,1,1,1:remove,2,2,equal", "triangle:1,1:1,1,1,1,0,1,0:remove,2,2,equal", true)]
    [InlineData("square:2,2:1,1,1,1,1,1,1,1,0,1,1,0:add,2,5,equal", "square:2,2:" + Full2x2 + ":add,2,5,equal", false)]   // two sizes
    [InlineData("triangle:2,2,2:0,1,1,1,1,1,1," + Full2x2 + ":add,1,12,equal", "triangle:2,2,2:1,1,1,1,1,1,1," + Full2x2 + ":add,1,12,equal", false)]
    public void CheckResultNeedsTheRuleMetAndTheBoardRight(string level, string target, bool solved)
    {
        Assert.Equal(solved, Puzzle(Shaped(level, target)).CheckResult());
    }

    [Theory]
    [InlineData("equation:3-1=4:add,2", "equation:3+1=4:add,2", "1/2", false)]
    [InlineData("equation:3-1=4:add,1", "equation:3-7=4:add,1", "1/1", true)]
    [InlineData("equation:8-1=8:remove,2", "equation:9-1=8:remove,2", "1/2", false)]
    [InlineData("equation:8-1=8:remove,1", "equation:8-1=9:remove,1", "1/1", true)]
    [InlineData("equation:6+4=4:move,2", "equation:9+4=4:move,2", "1/2", false)]
    [InlineData("equation:6+4=4:move,1", "equation:9+4=4:move,1", "1/1", true)]
    public void TheCounterFollowsTheMovesAndTheLimitBouncesHelpAndLocksAMoveLevel(string level, string target, string counter, bool atLimit)
    {
        var map = Shaped(level, target);
        var help = GameObject.Find("CONTAINER_CONTROLLER").GetComponent<ContainerController>().btnHelp.transform;
        // rest is the help button's resting height; a rise above it is how the test sees the
        // button bounce.
        float rest = help.localPosition.y;

        // Called as the help trigger would call it; EngineHost.Step runs one frame so what it sets
        // off has run before the asserts.
        Puzzle(map).OnHanleHelpTrigger();
        EngineHost.Step();

        // Shaped leaves each board one change from its start, so the counter reads 1 over the
        // condition's count, and only the rows with a count of 1 are at the limit.
        Assert.Equal(counter, map.lblNumCondi.text);
        Assert.Equal(atLimit, help.localPosition.y > rest);
        // At the limit on a move level every stick not yet changed must be locked against taps; on
        // add and remove levels, or below the limit, at least one unchanged stick must stay
        // tappable.
        var untouched = map.Puzzle.GetComponentsInChildren<LineController>().Where(l => !l.IsChanged());
        Assert.Equal(atLimit && level.Contains(":move"), untouched.All(l => !l.IsInteractable()));
    }

    [Theory]
    [InlineData("equation:6+4=4:move,1", "equation:9+4=4:move,1", "1 Use all moves.|0 Correct Equation.")]
    [InlineData("square:2,2:" + Full2x2 + ":remove,2,2", "square:2,2:" + Full2x2 + ":remove,2,2",
        "0 Use all moves.|0 Make 2 squares (You have 5).|1 All matches must be part of squares.")]
    [InlineData("square:2,1:1,1,1,1,1,1,0:add,1,1", "square:2,1:1,1,1,1,1,1,0:add,1,1",
        "0 Use all moves.|1 Make 1 square (You have 1).|0 All matches must be part of squares.")]
    [InlineData("square:2,2:" + Full2x2 + ":remove,2,3,equal", "square:2,2:1,1,1,1,1,1,1,0,1,1,0,1:remove,2,3,equal",
        "1 Use all moves.|1 Make 3 squares (You have 3).|1 All squares are same size.|1 All matches must be part of squares.")]
    [InlineData("triangle:2,2:" + FullTriangle + ":remove,1,4", "triangle:2,2:" + FullTriangle + ":remove,1,4",
        "0 Use all moves.|0 Make 4 triangles (You have 5).|1 All matches must be part of triangles.")]
    [InlineData("triangle:1,1:1,1,1,1,1,1,1:remove,2,2,equal", "triangle:1,1:1,1,1,1,0,1,0:remove,2,2,equal",
        "1 Use all moves.|1 Make 2 triangles (You have 2).|1 All triangles are same size.|1 All matches must be part of triangles.")]
    public void HelpListsEachCheckWithItsState(string level, string target, string expected)
    {
        // Each item prints as 1 or 0 for its check, then its text, joined by | in the order
        // GetItemHelps returns them. Square and triangle levels list the move count, the shapes
        // wanted against those on the board, the same-size check only when equal is set, then
        // whether every match is in a shape; equation levels list the move count and whether the
        // equation holds.
        var items = Shaped(level, target).GetItemHelps().Select(h => (h.IsTrue ? "1 " : "0 ") + h.Detail);

        Assert.Equal(expected, string.Join("|", items));
    }

    [Fact]
    public void HelpAfterATriangleIsBrokenNoLongerCountsItsMatches()
    {
        var map = InProcessGame.Board("triangle:2,2:" + FullTriangle + ":remove,1,4");
        // The first call is made on the full board so the assert shows the second call reflects
        // the changed board rather than what the first one found.
        map.GetItemHelps();
        // Turning off the stick at index 1 breaks a triangle, leaving its other matches outside
        // any triangle, so the last check must read 0.
        map.Puzzle.GetComponentsInChildren<LineController>()[1].SetState(false);

        Assert.Equal("0 All matches must be part of triangles.", map.GetItemHelps().Select(h => (h.IsTrue ? "1 " : "0 ") + h.Detail).Last());
    }

    [Theory]
    [InlineData(0, false, 0)]
    [InlineData(1, false, 1)]
    [InlineData(2, false, 2)]
    [InlineData(3, false, 3)]
    [InlineData(4, false, 4)]
    [InlineData(5, false, 5)]
    [InlineData(6, false, 6)]
    [InlineData(7, false, 7)]
    [InlineData(8, false, 8)]
    [InlineData(9, false, 9)]
    [InlineData(1, true, -1)]
    public void DigitsReadBackFromTheirSticks(int shown, bool plusBottom, int read)
    {
        // Index 0 is the first NumberController under VeA, the digit for shown, ahead of the 1 in
        // the level. Both read methods must agree, and a 1 with its pBot stick lit is no digit and
        // reads as -1.
        var digit = LeftSide(InProcessGame.Board("equation:" + shown + "+1=1:move,1")).GetComponentsInChildren<NumberController>()[0];
        if (plusBottom) digit.pBot.GetComponent<LineController>().SetState(true);

        Assert.Equal(read, digit.GetNumber());
        Assert.Equal(read, digit.GetNumberByCode());
    }

    [Theory]
    [InlineData("+", false, ExpressionType.Plus)]
    [InlineData("-", false, ExpressionType.Sub)]
    [InlineData("*", false, ExpressionType.Mul)]
    [InlineData("/", false, ExpressionType.Div)]
    [InlineData("+", true, ExpressionType.None)]
    public void OperatorsReadBackFromTheirSticks(string shown, bool uprightOff, ExpressionType read)
    {
        // With the img90 stick off, a + reads as None through both methods, not as -.
        var sign = LeftSide(InProcessGame.Board("equation:4" + shown + "2=2:move,1")).GetComponentsInChildren<ExpressionController>()[0];
        if (uprightOff) sign.img90.GetComponent<LineController>().SetState(false);

        Assert.Equal(read, sign.GetExpression());
        Assert.Equal(read, sign.GetExpressionByCode());
    }

    [Theory]
    [InlineData("2+3*4", 14)]
    [InlineData("12-4/2", 10)]
    [InlineData("7-2-1", 4)]
    [InlineData("10/4", 2.5)]
    [InlineData("9", 9)]
    public void MathParserEvaluatesLeftToRightWithPrecedence(string expression, double value)
    {
        // 2+3*4 gives 14 and 12-4/2 gives 10, so * and / bind first; 7-2-1 gives 4, so equal ranks
        // go left to right; 10/4 gives 2.5, so division keeps the fraction.
        Assert.Equal(value, MathParser.EvalExpression(expression.ToCharArray()));
    }

    [Theory]
    [InlineData("move,3,5,equal", ConditionType.Move, 3, 5, true)]
    [InlineData("remove,2", ConditionType.Remove, 2, -1, false)]
    [InlineData("add,1,2", ConditionType.Add, 1, 2, false)]
    [InlineData("move,3,", ConditionType.Move, 3, -1, false)]
    public void ConditionParseReadsTypeNumbersAndEqual(string text, ConditionType type, int num1, int num2, bool isEqual)
    {
        // An absent second number reads as -1, also after a trailing comma, and the fourth field
        // equal sets isEqual.
        var condition = new ConditionParse(text);

        Assert.Equal((type, num1, num2, isEqual), (condition.type, condition.num1, condition.num2, condition.isEqual));
    }

    [Fact]
    public void LevelParsersSplitTheEquationAndFillShortMatricesWithZero()
    {
        // EquationParse splits at the = sign, giving 12+3 and 15.
        var equation = new EquationParse("12+3=15");
        // A 2,1 square board has seven sticks, split three into cols and four into rows; only four
        // entries are given, and the rest come back as 0.
        var square = new MapSquareParse("2,1", "1,0,1,1");
        var triangle = new TriangleParse("2,2", "1,1,1");

        Assert.Equal(("12+3", "15"), (equation.VeA, equation.VeB));
        Assert.Equal((2, 1), (square.numCol, square.numRow));
        Assert.Equal(new[] { 1, 1, 0 }, square.cols.Cast<int>());
        Assert.Equal(new[] { 0, 0, 1, 0 }, square.rows.Cast<int>());
        Assert.Equal((2, 2), (triangle.col, triangle.row));
        // The triangle's cols hold a -1 that is not among the three entries given.
        Assert.Equal(new[] { 1, 0, 1, 0, -1, 0 }, triangle.cols.Cast<int>());
        Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, triangle.rows.Cast<int>());
    }
}
