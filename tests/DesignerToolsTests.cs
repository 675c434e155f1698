/*
 * Checks the level designer's data tools and the data manager's lookup calls against the level
 * file the game ships. Shipped reads StreamingAssets/DataGame as reference data, and RunAndRead
 * runs a fresh host session with "add" commands and parses the JSON the tool wrote. Results are
 * compared as ToJson strings, so every group and level must match in value and in order.
 * LoadedData starts the game in process and steps the engine once so CDataManager.Instance holds
 * data before any lookup. Puzzle and Draw build boards so that solver hints and hint text can be
 * checked by drawing them again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level designer's tools (added to the running game) and calls, and the rules they rest on.</summary>
public class DesignerToolsTests
{
    /// <summary>
    /// Both the shipped assets and the files the tools write sit under Application.dataPath, so one
    /// helper resolves paths for reading, comparing and deleting.
    /// </summary>
    static string Bin(string name) { return Path.Combine(Application.dataPath, name); }

    /// <summary>StreamingAssets/DataGame as the game reads it, with its hints blanked when asked (the tools write none).</summary>
    static GameData Shipped(bool blankHints)
    {
        var data = JsonUtility.FromJson<GameData>(File.ReadAllText(Bin("StreamingAssets/DataGame")));
        // Hints are cleared only when the reference is compared with tool output; with blankHints
        // false the data is returned exactly as parsed.
        foreach (var level in data.groups.SelectMany(g => g.levels)) if (blankHints) level.detail.hint = "";
        return data;
    }

    /// <summary>Runs the host with these commands, reads back the file it writes beside the binaries, then removes it.</summary>
    static T RunAndRead<T>(string file, params string[] commands)
    {
        // The written file is deleted in finally even when the session or the parse throws, so one
        // test's output can never be read by the next.
        try
        {
            // The tool writes its file while Fresh runs, so the file is read only after Fresh
            // returns.
            Session.Fresh(commands);
            return JsonUtility.FromJson<T>(File.ReadAllText(Bin(file)));
        }
        finally { File.Delete(Bin(file)); }
    }

    [Fact]
    public void ImportDataWritesOneGroupPerMajorNumber()
    {
        var written = RunAndRead<GameData>("level_write.json", "add ImportData");

        // Equal serialized strings mean ImportData rebuilt every group and level of the shipped
        // file, apart from the hints it does not write.
        Assert.Equal(JsonUtility.ToJson(Shipped(true)), JsonUtility.ToJson(written));
    }

    [Fact]
    public void DataParseWritesTheLevelsOfResourcesLevelTxt()
    {
        var written = RunAndRead<GameData>("Resources/DataGame", "add DataParse");

        // DataParse writes to Resources/DataGame, and RunAndRead deletes that file afterwards like
        // any other output.
        Assert.Equal(JsonUtility.ToJson(Shipped(true)), JsonUtility.ToJson(written));
    }

    [Fact]
    public void ExportDataWritesTheLoadedLevelsShuffledAsAQuizList()
    {
        var written = RunAndRead<QuizzModel>("abc.json", "add ExportData");

        // Hints are kept here because the exported quizzes carry them; each group's GetListDetail
        // is flattened in group order to give the load order.
        var loaded = Shipped(false).groups.SelectMany(g => g.GetListDetail()).Select(JsonUtility.ToJson).ToList();
        var exported = written.quizzes.Select(JsonUtility.ToJson).ToList();
        // Equal sorted lists mean the export holds exactly the loaded levels, with none lost or
        // repeated; the unsorted comparison below then requires that their order differs.
        Assert.Equal(loaded.OrderBy(s => s), exported.OrderBy(s => s));
        Assert.NotEqual(loaded, exported);
    }

    static CDataManager LoadedData()
    {
        InProcessGame.Start();
        // A single engine step must be enough for CDataManager to load its data; the NotNull
        // assertion stops the test here if it is not.
        EngineHost.Step();
        Assert.NotNull(CDataManager.Instance.Data);
        return CDataManager.Instance;
    }

    /// <summary>
    /// Returns null for a failed lookup, so it compares equal to a null expected value; index (2,
    /// 3) becomes "2-3".
    /// </summary>
    static string Name(IndexLevelModel index) { return index == null ? null : index.major + "-" + index.sub; }

    [Fact]
    public void GameDataCallsAnswerFromTheLoadedData()
    {
        var data = LoadedData();

        Assert.Equal("move,1,2", data.GetLevelByIndex(new IndexLevelModel(2, 3)).detail.condition);
        // Type 1 from 2-1 gives 2-2, and type 2 from 2-4 gives 3-1 on the next line: the search
        // runs past the given level and across groups.
        Assert.Equal("2-2", Name(data.GetLevelByType(1, new IndexLevelModel(2, 1)).index));
        Assert.Equal("3-1", Name(data.GetIndexLevelByType(2, new IndexLevelModel(2, 4))));
        Assert.Equal("2-4", Name(data.GetNextIndexLevel(new IndexLevelModel(2, 3))));
        // An empty printout means no shipped level has a blank hint.
        Assert.Equal("", InProcessGame.Printed(data.CheckEmptyHint));
        try
        {
            // UpdateDataGame writes DataGame beside the binaries with hints as loaded, so the
            // expected value is Shipped(false); the file is removed in finally.
            data.UpdateDataGame();
            Assert.Equal(JsonUtility.ToJson(Shipped(false)), File.ReadAllText(Bin("DataGame")));
        }
        finally { File.Delete(Bin("DataGame")); }
    }

    [Theory]
    [InlineData(2, 100, "3-1")]   // past sub 100: sub 1 of the next major
    [InlineData(3, 100, null)]    // the next major is past the last group
    [InlineData(1, 3, null)]      // no level 1-4
    public void GetNextIndexLevelWrapsPastSub100(int major, int sub, string next)
    {
        // Worked case: 2-100 has no level after it in group 2, so the search wraps to sub 1 of
        // major 3, which gives "3-1".
        Assert.Equal(next, Name(LoadedData().GetNextIndexLevel(new IndexLevelModel(major, sub))));
    }

    [Theory]
    [InlineData(1, 1, 3, "2-1")]    // the first square after 1-3, in the next group
    [InlineData(1, 2, 2, "2-3")]    // strictly after: 2-2 itself is skipped
    [InlineData(0, 1, 1, "1-2")]    // any other value is an equation
    [InlineData(0, 1, 3, null)]     // no equation after the first group
    [InlineData(2, 3, 4, null)]     // nothing after the last level
    public void GetIndexLevelByTypeFindsTheNextLevelOfThatType(int type, int major, int sub, string found)
    {
        // The search starts strictly after the given index, so a level of the wanted type at that
        // index is never returned.
        Assert.Equal(found, Name(LoadedData().GetIndexLevelByType(type, new IndexLevelModel(major, sub))));
    }

    [Fact]
    public void CheckEmptyHintNamesTheLevelsWithABlankHint()
    {
        var data = LoadedData();
        // This is the loaded level object itself, so setting its hint changes what CheckEmptyHint
        // sees; the old hint is put back in finally.
        var level = data.GetLevelByIndex(new IndexLevelModel(2, 3));
        string hint = level.detail.hint;
        try
        {
            // A single space counts as blank, so the check must trim the hint, not just test for
            // an empty string.
            level.detail.hint = " ";
            Assert.Equal("[log] lv 2-3", InProcessGame.Printed(data.CheckEmptyHint).Trim());
        }
        finally { level.detail.hint = hint; }
    }

    [Theory]
    [InlineData("// level 1-1\nequation:1+1=2:add,1\n//level 1-2\nequation:2+2=4:add,1\n// level 3-1\nsquare:1,1:1,1,1,0:add,1,1\n// level 2-5\nequation:3+3=6:add,1\n",
        "1:1-1 1+1=2;1-2 2+2=4|3:3-1 1,1;2-5 3+3=6")]   // a lower major joins the open group
    [InlineData("// level 1-1\n\nequation:1+1=2:add,1\n\n// level 2-1\n   \nsquare:1,1:1,1,1,0:add,1,1\n",
        "1:1-1 1+1=2|2:2-1 1,1")]   // blank lines still pair titles and contents
    [InlineData("// level 1-1\nequation:1+1=2:add,1\n1-2\nequation:2+2=4:add,1\n", "1:1-1 1+1=2;1-2 2+2=4")]   // a title without a marker
    public void ImportDataGroupsByRisingMajorNumber(string levelTxt, string groups)
    {
        // The real level.txt is overwritten with the case's text and written back in finally,
        // whether the import succeeds or not.
        string path = Bin("StreamingAssets/level.txt"), shipped = File.ReadAllText(path);
        try
        {
            File.WriteAllText(path, levelTxt);
            var written = RunAndRead<GameData>("level_write.json", "add ImportData");
            // Each group prints as "major:" followed by its levels as "sub-name expression" joined
            // by ";"; groups are joined by "|" to match the expected text.
            Assert.Equal(groups, string.Join("|", written.groups.Select(g => g.index + ":" +
                string.Join(";", g.levels.Select(l => Name(l.index) + " " + l.detail.expression)))));
        }
        finally { File.WriteAllText(path, shipped); }
    }

    static PuzzleController Puzzle(string level)
    {
        // The board built from a level string carries its PuzzleController on the Puzzle object.
        return InProcessGame.Board(level).Puzzle.GetComponent<PuzzleController>();
    }

    /// <summary>Draws a hint as MainHint does: a fresh copy of the puzzle in the hint panel, given only DrawHint.</summary>
    static PuzzleController Draw(DetailModel detail)
    {
        var panel = GameObject.Find("CONTAINER_CONTROLLER").GetComponent<ContainerController>().pHint.GetComponent<MainHint>();
        // The prefab is chosen by detail.type, and every type other than square or triangle falls
        // back to the equation prefab.
        var copy = UnityEngine.Object.Instantiate(detail.type == "square" ? panel.square : detail.type == "triangle" ? panel.triangle : panel.equation);
        copy.transform.parent = panel.pContain.transform;
        var puzzle = copy.GetComponent<PuzzleController>();
        // Only DrawHint is applied, so the copy's state comes solely from the hint text and not
        // from the solved board.
        puzzle.DrawHint(detail);
        return puzzle;
    }

    [Theory]
    [InlineData("equation:6+4=4:move,1")]
    [InlineData("equation:3-1=4:add,1")]
    [InlineData("equation:8-1=8:remove,1")]
    [InlineData("square:2,1:1,1,1,1,1,1,0:add,1,2")]
    [InlineData("square:2,2:1,1,1,1,1,1,1,1,1,1,1,1:remove,2,3,equal")]
    [InlineData("square:2,2:1,1,1,1,1,1,1,1,0,1,1,0:move,1,2")]
    [InlineData("triangle:2,2:1,1,1,1,1,1,1,1,1,0,1:add,1,5")]
    [InlineData("triangle:1,1:1,1,1,1,1,1,1:remove,2,2,equal")]
    [InlineData("triangle:2,2:1,1,1,1,1,1,1,1,1,1,0:move,1,4")]
    public void SolverFindsAHintThatDrawsASolvedBoard(string level)
    {
        var puzzle = Puzzle(level);
        // Every case must start unsolved, or a hint that changes nothing would pass the final
        // check.
        Assert.False(puzzle.CheckEqual());

        puzzle.GetHint();
        // The solver's text hint is attached to a new DetailModel built from the same level
        // string, as a saved level would hold it.
        var detail = new DetailModel(level) { hint = puzzle.GetTextHint() };

        // The hint text is the failure message, so a failing case shows which hint drew an
        // unsolved board.
        Assert.True(Draw(detail).CheckEqual(), detail.hint);
    }

    [Theory]
    [InlineData("square:3,2", "1,0,1,1,1,0,0,1,1,1,0,1,1,0,0,1,1")]
    [InlineData("triangle:2,2", "1,0,1,1,0,1,0,0,1,1,0")]        // narrow: fewer columns than rows of sticks
    [InlineData("triangle:1,1,1", "1,0,0,1,1,1,0,1,1,1,0,1")]
    [InlineData("triangle:2,2", "1,0,1,1,1")]                    // a matrix that stops early reads 0s
    public void HintTextReadsBackAsTheSameBoard(string board, string matrix)
    {
        // The remove rule only completes a valid level string; GetTextHint on the untouched board
        // serializes its stick matrix.
        string text = Puzzle(board + ":" + matrix + ":remove,1,1").GetTextHint();

        // Example: "triangle:1,1,1" gives the expression "1,1,1".
        string expression = board.Substring(board.IndexOf(':') + 1);
        if (board.StartsWith("square"))
        {
            // Equal cols and rows after parsing both texts mean the hint text stands for the same
            // board; in the short-matrix case the absent entries read as 0s in both.
            MapSquareParse given = new MapSquareParse(expression, matrix), read = new MapSquareParse(expression, text);
            Assert.Equal(given.cols, read.cols);
            Assert.Equal(given.rows, read.rows);
        }
        else
        {
            TriangleParse given = new TriangleParse(expression, matrix), read = new TriangleParse(expression, text);
            Assert.Equal(given.cols, read.cols);
            Assert.Equal(given.rows, read.rows);
        }
    }
}
