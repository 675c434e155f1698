/*
 * Plays the main game scene through the host as a player would and checks the printed screen tree
 * and the saved prefs. At writes a prefs folder so that a session opens at a chosen level with the
 * tutorial done, and sessions that reuse a folder see the values earlier ones saved. Screens
 * splits the output at each printed Canvas, Line follows an indented path to one printed line, and
 * Digit reads a digit's seven segment states from those lines. Each test runs its sessions first
 * and asserts afterwards, usually one assertion per printed screen.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The game scene (MainScene) played through the host as a player plays it.</summary>
public class GameJobsTests
{
    /// <summary>
    /// Taps Play and waits two seconds so the level is built before the next command runs.
    /// </summary>
    const string Play = "tap btnPlay\nwait 2";
    /// <summary>
    /// Segment roots of the first and second digit; the trailing slash lets a segment name be
    /// appended directly.
    /// </summary>
    const string A = "pVeA/num(Clone)/numX/", B = "pVeB/num(Clone)/numX/";
    // Level 1 "6+4=4", move 1: the 6's centre goes to its right top, giving 0+4=4.
    const string SolveLevel1 = "tap " + A + "pCenter\nwait 1\ntap " + A + "pRightTop\nwait 3";
    /// <summary>
    /// Printed when a PNG is handed to the share sheet.
    /// </summary>
    const string Share = "setType(image/png)";

    /// <summary>A prefs folder with a game saved at this level, tutorial done, plus these ,"key":"value" entries.</summary>
    static string At(int level, string more = "")
    {
        string prefs = Session.NewPrefs();
        // Saved values take a type letter before the number, so At(4) writes "i4"; any extra
        // entries in more must begin with a comma.
        File.WriteAllText(Path.Combine(prefs, "playerprefs.json"),
            "{\"PLAY_PREF_CURRENT_LEVEL\":\"i" + level + "\",\"PLAY_PREF_DONE_TUTORIAL\":\"i1\"" + more + "}");
        return prefs;
    }

    /// <summary>The screens `show` printed, in order.</summary>
    static string[] Screens(string output)
    {
        // Skip(1) drops the output printed before the first show, so element k is the screen
        // printed by the k-th show.
        return output.Split("\nCanvas\n").Skip(1).ToArray();
    }

    /// <summary>The printed line of the object at PATH (each name looked for below the previous one), or null.</summary>
    static string Line(string screen, string path)
    {
        var lines = screen.Split('\n');
        // depth stays -1 until the first name matches; after that only lines indented deeper than
        // the previous match are in scope.
        int from = 0, depth = -1;
        foreach (string name in path.Split('/'))
        {
            int i = from;
            for (; i < lines.Length; i++)
            {
                int d = lines[i].Length - lines[i].TrimStart().Length;
                // A line indented no deeper than the previous match leaves its subtree, so the
                // name is not below it and the path fails.
                if (depth >= 0 && d <= depth) return null;
                string text = lines[i].Trim();
                // A name matches the whole line or a line that goes on after a space, such as
                // "pTop [button] 1", but not a longer name that merely starts the same way.
                if (text == name || text.StartsWith(name + " ")) break;
            }
            if (i == lines.Length) return null;
            depth = lines[i].Length - lines[i].TrimStart().Length;
            from = i + 1;
        }
        // from is one past the last match, so this returns the line of the final name.
        return lines[from - 1].Trim();
    }

    /// <summary>The seven segments (top, left top, right top, centre, left bottom, right bottom, bottom) of a digit.</summary>
    static string Digit(string screen, string number)
    {
        // The last character of each segment line is its state, 1 or 0; concatenated in this
        // order, "1101111" draws a 6.
        return string.Concat("pTop pLeftTop pRightTop pCenter pLeftBot pRightBot pBot".Split(' ')
            .Select(s => Line(screen, number + s).Last()));
    }

    [Fact]
    public void ALevelOpensWithItsRuleCounterBoardAndTheTutorial()
    {
        // s[0] is the new level with the tutorial, and s[1] comes after tapping its help button,
        // which closes the tutorial and opens pHelp.
        var s = Screens(Session.Fresh(Play, "show", "tap pTutorial/btnHelp", "wait 1", "show"));
        var add = Screens(Session.Run(At(4), Play, "show"))[0];

        Assert.Equal("lblLevel \"Level 1/999\"", Line(s[0], "lblLevel"));
        Assert.Equal("lblDescribe \"Move 1 match to correct equation.\"", Line(s[0], "lblDescribe"));
        Assert.Equal("lblNumCondi \"0/1\"", Line(s[0], "lblNumCondi"));
        Assert.Equal("1101111", Digit(s[0], A));   // 6
        Assert.Equal("0111010", Digit(s[0], B));   // 4
        Assert.NotNull(Line(s[0], "pTutorial/btnHelp"));
        Assert.Null(Line(s[1], "pTutorial"));
        Assert.Equal("lblDetail \"Use all moves.\"", Line(s[1], "pHelp/lblDetail"));
        Assert.Equal("lblDescribe \"Add 1 match to get 2 squares.\"", Line(add, "lblDescribe"));
        // Level 4 is a square level; its board is counted as seven cloned lines in the printed
        // tree.
        Assert.Equal(7, add.Split('\n').Count(l => l.Contains("line(Clone)")));
        Assert.NotNull(Line(add, "STOCK_CONTROLLER/pRow1/imgMatch(Clone)"));
    }

    [Fact]
    public void TapsMoveSticksAsTheRuleAllowsAndAMoveLevelLocksAtItsLimit()
    {
        var s = Screens(Session.Fresh(Play, "tap " + A + "pCenter", "wait 1",
            "tap " + A + "pTop", "wait 1", "show",   // a second stick while one is held: the rule refuses
            "tap " + B + "pTop", "wait 1", "show"));

        // The first tap sent the centre stick to the stock; the top stick is unchanged because the
        // second tap came while a stick was held.
        Assert.Equal("1100111", Digit(s[0], A));   // the centre went to the stock, the top stayed
        Assert.NotNull(Line(s[0], "STOCK_CONTROLLER/pRow1/imgMatch(Clone)"));
        Assert.Equal("lblNumCondi \"0/1\"", Line(s[0], "lblNumCondi"));
        // After the placing tap the counter reaches its limit, the stock is empty and the sampled
        // sticks not taking part in the move are printed as buttons turned off.
        Assert.Equal("lblNumCondi \"1/1\"", Line(s[1], "lblNumCondi"));
        Assert.Null(Line(s[1], "STOCK_CONTROLLER/pRow1/imgMatch(Clone)"));
        Assert.Equal("pTop [button] 1", Line(s[1], B + "pTop"));
        Assert.Equal("pCenter [button] 0", Line(s[1], A + "pCenter"));
        Assert.Equal("pLeftTop [button off] 1", Line(s[1], B + "pLeftTop"));
        Assert.Equal("pRightTop [button off] 0", Line(s[1], A + "pRightTop"));
    }

    [Fact]
    public void WinShowsThePanelSavesTheNextLevelAndReportsTheScore()
    {
        string prefs = Session.NewPrefs();
        string output = Session.Run(prefs, Play, SolveLevel1, "show",
            "tap pWin/pContain/btnHome", "wait 1", "tap btnLeader", "wait 1");
        var s = Screens(output)[0];

        Assert.Equal("lblLevel \"Level 1/999\"", Line(s, "pWin/pContain/lblLevel"));
        Assert.Equal("imgShare screenshot", Line(s, "pWin/pContain/btnShare/imgShare"));
        // Winning level 1 saves level 2 as current, and the leaderboard later reports that same
        // number.
        Assert.Contains("\"PLAY_PREF_CURRENT_LEVEL\": \"i2\"", Session.Prefs(prefs));
        Assert.Contains("[leaderboard] leaderboard.levels: local user 2", output);
    }

    [Fact]
    public void WinPanelNextReplayHomeAndShare()
    {
        // The first session wins level 1, shares, then taps the win panel's Play, so its single
        // show is level 2.
        string next = Session.Fresh(Play, SolveLevel1, "tap pWin/pContain/btnShare", "wait 1",
            "tap pWin/pContain/btnPlay", "wait 2", "show");
        // Level 2 "3-1=4", add 1: the minus's missing stick makes it a plus. Replay goes back to level 2 itself.
        string replay = At(2);
        // Session at level 2: win, reset from the win panel, open and close a hint, win again,
        // then go home; its four shows are s[0] to s[3].
        var s = Screens(Session.Run(replay, Play, "tap pVeA/EXPRESSION/img0", "wait 3",
            "tap pWin/pContain/btnReset", "wait 2", "show", "tap btnHint", "wait 1", "show", "tap btnOke", "wait 1",
            "tap pVeA/EXPRESSION/img0", "wait 3", "show", "tap pWin/pContain/btnHome", "wait 1", "show"));

        Assert.Contains(Share, next);
        Assert.Equal("lblLevel \"Level 2/999\"", Line(Screens(next)[0], "lblLevel"));
        Assert.Equal("lblDescribe \"Add 1 match to correct equation.\"", Line(Screens(next)[0], "lblDescribe"));
        Assert.Null(Line(s[0], "pWin"));
        Assert.Equal("img0 [button] 0", Line(s[0], "pVeA/EXPRESSION/img0"));
        Assert.Equal("lblNumCondi \"0/1\"", Line(s[0], "lblNumCondi"));
        Assert.NotNull(Line(s[0], "STOCK_CONTROLLER/pRow1/imgMatch(Clone)"));
        // The hint panel draws the missing stick in place as a button turned off, turning the
        // minus into a plus.
        Assert.Equal("img0 [button off] 1", Line(s[1], "NAME_HINT_PANEL/pVeA/EXPRESSION/img0"));   // 3+1=4
        Assert.Equal("lblLevel \"Level 2/999\"", Line(s[2], "pWin/pContain/lblLevel"));
        // Replaying a level that was already won still saves the next level.
        Assert.Contains("\"PLAY_PREF_CURRENT_LEVEL\": \"i3\"", Session.Prefs(replay));
        Assert.NotNull(Line(s[3], "MENU_CONTAINER/btnPlay"));
    }

    [Fact]
    public void ResetPutsTheSticksStockAndCounterBack()
    {
        // Level 3 "8-1=8", remove 1.
        var s = Screens(Session.Run(At(3), Play, "tap " + B + "pTop", "wait 1", "show", "tap btnReset", "wait 1", "show"));
        // A Move level reset at its limit: the sticks it locked can be moved again, so the right move wins.
        var move = Screens(Session.Run(At(1), Play, "tap " + B + "pCenter", "wait 1", "tap " + B + "pTop", "wait 1",
            "tap btnReset", "wait 1.5", SolveLevel1, "show"))[0];

        // Removing the 8's top stick uses the one allowed removal, so the counter reads 1/1.
        Assert.Equal("lblNumCondi \"1/1\"", Line(s[0], "lblNumCondi"));
        Assert.Equal("0111111", Digit(s[0], B));
        Assert.Equal("lblNumCondi \"0/1\"", Line(s[1], "lblNumCondi"));
        Assert.Equal("1111111", Digit(s[1], B));
        // After reset the removed stick is back on the board and nothing is left in the stock.
        Assert.Null(Line(s[1], "STOCK_CONTROLLER/pRow1/imgMatch(Clone)"));
        // Moving the 4's centre to its top uses the one allowed move; only after reset does the
        // winning move from SolveLevel1 go through.
        Assert.Equal("lblLevel \"Level 1/999\"", Line(move, "pWin/pContain/lblLevel"));
    }

    [Theory]
    [InlineData(1, "fail Use all moves.|fail Correct Equation.")]
    [InlineData(5, "fail Use all moves.|fail Make 2 squares (You have 5).|done All matches must be part of squares.")]
    [InlineData(9, "fail Use all moves.|fail Make 4 triangles (You have 5).|done All matches must be part of triangles.")]
    public void HelpListsTheChecksWithDoneOrFailIcons(int level, string expected)
    {
        var s = Screens(Session.Run(At(level), Play, "tap btnHelp", "wait 1", "show"))[0];

        var lines = s.Split('\n').Select(l => l.Trim()).ToArray();
        // The line before each lblDetail is its icon line, "imgIcon help_done" or "help_fail";
        // Substring(10) cuts "lblDetail " and the quotes are trimmed.
        var items = Enumerable.Range(1, lines.Length - 1).Where(i => lines[i].StartsWith("lblDetail "))
            .Select(i => lines[i - 1].Replace("imgIcon help_", "") + " " + lines[i].Substring(10).Trim('"'));
        Assert.Equal(expected, string.Join("|", items));
    }

    [Fact]
    public void HintSpendsAndSavesOneAndDrawsTheSolution_OrOpensTheShopWithNone()
    {
        string prefs = At(1);
        var s = Screens(Session.Run(prefs, Play, "tap btnHint", "wait 1", "show"))[0];
        var none = Screens(Session.Run(At(1, ",\"PLAY_PREF_FIRST_PLAY\":\"i1\",\"PLAY_PREF_HINT\":\"i0\""),
            Play, "tap btnHint", "wait 1", "show"))[0];

        // The counter drops to 2 and the saved count agrees, so a new game appears to start with 3
        // hints.
        Assert.Equal("lblNumHint \"2\"", Line(s, "pBottom/lblNumHint"));
        Assert.Contains("\"PLAY_PREF_HINT\": \"i2\"", Session.Prefs(prefs));
        // The hint panel draws the solved first digit, a 0.
        Assert.Equal("1110111", Digit(s, "NAME_HINT_PANEL/" + A));   // 0 of "0+4=4"
        // With no hints left and the first-play flag set, tapping Hint opens the shop and draws no
        // hint panel.
        Assert.Equal("lblNumHint \"0 hint.\"", Line(none, "pShop/pContain/lblNumHint"));
        Assert.Null(Line(none, "NAME_HINT_PANEL"));
    }

    [Fact]
    public void VideoSpendsOneViewForTwoHintsAndHidesAtZero()
    {
        string prefs = At(1);
        var s = Screens(Session.Run(prefs, Play, "tap btnVideo", "wait 4", "show"))[0];
        var last = Screens(Session.Run(At(1, ",\"NUM_VIDEO\":\"i1\""), Play, "tap btnVideo", "wait 4", "show"))[0];

        // One video turns a view count of 5 into 4 and adds two hints; the next session on the
        // same prefs shows the hints were saved.
        Assert.Equal("lblNumVideo \"4\"", Line(s, "pBottom/btnVideo/lblNumVideo"));
        Assert.Equal("lblNumHint \"5\"", Line(s, "pBottom/lblNumHint"));
        Assert.Equal("lblNumHint \"5\"", Line(Screens(Session.Run(prefs, Play, "show"))[0], "pBottom/lblNumHint"));
        Assert.Contains("\"NUM_VIDEO\": \"i4\"", Session.Prefs(prefs));
        // At a view count of 0 the video button disappears from the screen.
        Assert.Null(Line(last, "pBottom/btnVideo"));
        Assert.Equal("lblNumHint \"5\"", Line(last, "pBottom/lblNumHint"));
    }

    [Fact]
    public void AskSharesAScreenshot()
    {
        string prefs = At(1);
        string output = Session.Run(prefs, Play, "tap btnAsk", "wait 1");

        Assert.Contains(Share, output);
        // The screenshot is saved into the prefs folder.
        Assert.True(File.Exists(Path.Combine(prefs, "screenshot.png")));
    }

    [Fact]
    public void SoundTurnsOffAndOnAndIsKeptAcrossRestarts()
    {
        string prefs = At(1);
        // Three sessions share one prefs folder: the first turns sound off, the second shows that
        // and turns it on again, the third shows it on.
        Session.Run(prefs, Play, "tap btnSound");
        string off = Session.Run(prefs, Play, "show", "tap btnSound");
        string on = Session.Run(prefs, Play, "show");

        Assert.Equal("imgIcon sound_off", Line(Screens(off)[0], "btnSound/imgIcon"));
        // The Play tap in each session makes a button sound at the kept volume, so 0 proves the
        // off state lasted across a restart.
        Assert.Contains("[audio] play audio_buttons volume 0", off);
        Assert.Equal("imgIcon sound_on", Line(Screens(on)[0], "btnSound/imgIcon"));
        Assert.Contains("[audio] play audio_buttons volume 1", on);
    }

    [Fact]
    public void BackReturnsToTheMenu()
    {
        var s = Screens(Session.Run(At(1), Play, "tap btnBack", "wait 1", "show"))[0];

        Assert.NotNull(Line(s, "MENU_CONTAINER/btnPlay"));
        // The game container is gone from the printed tree once Back returns to the menu.
        Assert.Null(Line(s, "CONTAINER_CONTROLLER"));
    }
}
