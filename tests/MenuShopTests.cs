/*
 * Plays the menu, the shop, the info panel and the rate prompt from a fresh start, and checks what
 * the host prints for ads, the store, sign-in, the leaderboard, opened URLs and the share sheet,
 * along with the prefs left behind. PrefsWith seeds a prefs folder, InOrder checks that texts
 * appear in sequence, and Count counts literal occurrences. Offline sessions check that each
 * network button only shows the no-internet message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The menu, the shop and the rate prompt, played from the start as a player does (host sessions).</summary>
public class MenuShopTests
{
    /// <summary>
    /// The store page URL, expected when Rate or Feedback opens a link and inside the shared text.
    /// </summary>
    const string AppUrl = "https://example.com/matchstick/app";
    /// <summary>
    /// The printed label of the offline message, counted once per network button tapped offline.
    /// </summary>
    const string NoInternet = "lblMessage \"Please check your internet connection !\"";

    /// <summary>A prefs folder that already holds these saved values (key → type letter + value).</summary>
    static string PrefsWith(string json)
    {
        string prefs = Session.NewPrefs();
        // The JSON is written verbatim, so each value needs its type letter, as in "i8".
        File.WriteAllText(Path.Combine(prefs, "playerprefs.json"), json);
        return prefs;
    }

    /// <summary>Each text is printed, in this order.</summary>
    static void InOrder(string output, params string[] texts)
    {
        int at = 0;
        foreach (string text in texts)
        {
            int found = output.IndexOf(text, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "missing in order: " + text + "\n" + output);
            // The next search starts after this match, so a text listed twice must be printed
            // twice, like the two remove.ads purchases in the shop test.
            at = found + text.Length;
        }
    }

    static int Count(string output, string text)
    {
        // Escaping makes brackets, parentheses and quotes match literally; the matches counted
        // never overlap.
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }

    [Fact]
    public void StartSetsUpAdsPurchasesSignInAndTheReminder()
    {
        // The printed time has only minute precision, so the lower bound is one day from the start
        // minus a minute; the upper bound is one day after the session ends.
        DateTime before = DateTime.Now.AddDays(1).AddMinutes(-1);
        string output = Session.Fresh();
        DateTime after = DateTime.Now.AddDays(1);

        Assert.Contains("[ads] interstitial loaded", output);
        Assert.Contains("[log] OnInitialized: PASS", output);
        Assert.Contains("[sign-in] local user signed in", output);
        var reminder = Regex.Match(output, @"\[notification\] scheduled for (\S+ \S+) on reminder: "
            + Regex.Escape("Matchstick Puzzle - New puzzles are waiting for you!"));
        Assert.True(reminder.Success, output);
        DateTime fire = DateTime.ParseExact(reminder.Groups[1].Value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        Assert.InRange(fire, before, after);
    }

    [Fact]
    public void PlayOpensTheSavedLevel()
    {
        // A saved current level of 8 opens straight at level 8, a triangle level.
        string output = Session.Run(PrefsWith("{\"PLAY_PREF_CURRENT_LEVEL\": \"i8\"}"), "tap btnPlay", "wait 2", "show");

        Assert.Contains("lblLevel \"Level 8/999\"", output);
        Assert.Contains("lblDescribe \"Add 1 match to get 5 triangles.\"", output);
        Assert.Contains("triangle(Clone)", output);
    }

    [Fact]
    public void InfoPanelOpensTheLinksStartsTheDonationAndCloses()
    {
        string output = Session.Fresh("tap btnInfo", "wait 1", "tap btnFacebook", "tap btnMore", "tap btnFeedback",
            "tap btnDonate", "tap pInfo/pContain/btnPlay", "show");

        // The four taps run in this order; the donation is started and then declined, so no thanks
        // message follows.
        InOrder(output, "[open url] https://example.com/fanpage", "[open url] https://example.com/developer",
            "[open url] " + AppUrl, "[store] purchase donate started", "[store] purchase donate declined");
        Assert.DoesNotContain("Thank your support", output);
        Assert.DoesNotContain("pInfo", output);
    }

    [Fact]
    public void RateOpensTheAppsStorePage()
    {
        Assert.Contains("[open url] " + AppUrl, Session.Fresh("tap btnRate"));
    }

    [Fact]
    public void LeaderboardShowsTheScoreAWinReported()
    {
        // The first leaderboard tap comes before any win; after level 1 is won and the menu
        // reached, the score 2 is reported.
        string output = Session.Fresh("tap btnLeader", "tap btnPlay", "wait 2", "tap pVeA/num(Clone)/numX/pCenter", "wait 1",
            "tap pVeA/num(Clone)/numX/pRightTop", "wait 3", "tap btnHome", "wait 1", "tap btnLeader");

        InOrder(output, "[leaderboard] no scores yet", "[leaderboard] leaderboard.levels: local user 2");
    }

    [Fact]
    public void ShareHandsTheTextAndTheAppsUrlToTheShareSheet()
    {
        string output = Session.Fresh("tap btnShare");

        // The share is printed as the Android intent calls it makes: type, text extra and start.
        Assert.Contains("setType(text/plain)", output);
        Assert.Contains("EXTRA_TEXT, Try this matchstick puzzle! " + AppUrl + ")", output);
        Assert.Contains("startActivity(", output);
    }

    [Fact]
    public void ShopPurchasesStartAndEndUnpaid()
    {
        string prefs = Session.NewPrefs();
        string output = Session.Run(prefs, "tap btnShop", "wait 1", "show", "tap btnBuy", "tap btnBuyBig", "tap btnNoAds",
            "tap btnRestoreAds", "wait 3", "show", "tap pShop/pContain/btnPlay", "show");

        // Both shows print 3 hints: every purchase was declined, so nothing was added.
        Assert.Equal(2, Count(output, "lblNumHint \"3 hints.\""));
        InOrder(output, "[store] purchase hints.small started", "[store] purchase hints.small declined",
            "[store] purchase hints.big started", "[store] purchase hints.big declined",
            "[store] purchase remove.ads started", "[store] purchase remove.ads declined",
            "[store] purchase remove.ads started", "[store] purchase remove.ads declined");
        // Only the two shows in the shop print pShop; the last show comes after the shop was
        // closed.
        Assert.Equal(2, Count(output, "pShop"));
        Assert.DoesNotContain("imgHint(Clone)", output);
        Assert.DoesNotContain("REMOVE_APP", Session.Prefs(prefs));
    }

    [Fact]
    public void ShopVideoAndShareGiveHintsAndStartTheirCountdowns()
    {
        // The last video of the allowance: the count drops to 0 and the countdown takes the button.
        string prefs = PrefsWith("{\"NUM_VIDEO\": \"i1\"}");
        string output = Session.Run(prefs, "tap btnShop", "wait 1", "tap pShop/pContain/btnVideo", "wait 0.2", "show",
            "wait 3", "show", "tap pShop/pContain/btnShare", "wait 0.5", "show",
            "tap pShop/pContain/btnPlay", "wait 3", "tap btnShop", "wait 1", "show");

        // Element 0 is the output before the first show, so shows[1] to shows[4] are the four
        // shows in order.
        string[] shows = output.Split("Canvas\n");
        // 0.2 seconds after the last video two hint icons are printed, and three seconds later the
        // count is 5.
        Assert.Equal(2, Count(shows[1], "imgHint(Clone)"));
        Assert.Contains("lblNumHint \"5 hints.\"", shows[2]);
        Assert.Matches("btnVideo \\[button off\\]\\n +lblTimeVideo \"09:59:\\d\\d\"", shows[2]);
        Assert.Contains("\"NUM_VIDEO\": \"i0\"", Session.Prefs(prefs));
        // The share text is printed between the second and third show, so it lands in shows[2].
        Assert.Contains("EXTRA_TEXT, Try this matchstick puzzle! " + AppUrl, shows[2]);
        Assert.Contains("lblNumHint \"5 hints.\"", shows[3]);
        Assert.DoesNotContain("imgHint(Clone)", shows[3]);
        Assert.Matches("btnShare \\[button off\\]\\n +lblTimeShare \"01:59:\\d\\d\"", shows[3]);
        // The shop is closed before the share's reward is due; the reward still comes.
        Assert.Contains("lblNumHint \"7 hints.\"", shows[4]);
        Assert.Contains("\"PLAY_PREF_HINT\": \"i7\"", Session.Prefs(prefs));
        Assert.Matches("btnShare \\[button off\\]\\n +lblTimeShare \"01:59:\\d\\d\"", shows[4]);
    }

    [Fact]
    public void Offline_EveryNetworkButtonOnlyShowsTheToast()
    {
        var commands = new List<string> { "offline" };
        // Each probe taps, shows, then waits 2.1 seconds so the message is gone before the next
        // tap.
        Action<string> probe = button => commands.AddRange(new[] { "tap " + button, "show", "wait 2.1" });
        foreach (string button in new[] { "btnRate", "btnLeader", "btnShare" }) probe(button);
        commands.AddRange(new[] { "tap btnInfo", "wait 1" });
        foreach (string button in new[] { "btnFacebook", "btnMore", "btnFeedback", "btnDonate" }) probe(button);
        commands.AddRange(new[] { "tap pInfo/pContain/btnPlay", "tap btnShop", "wait 1" });
        foreach (string button in new[] { "pShop/pContain/btnVideo", "pShop/pContain/btnShare", "btnBuy", "btnBuyBig", "btnNoAds", "btnRestoreAds" })
            probe(button);
        string prefs = Session.NewPrefs();

        string output = Session.Run(prefs, commands.ToArray());

        // 3 menu, 4 info and 6 shop buttons make 13 taps, each of which must show the message
        // once.
        Assert.Equal(13, Count(output, NoInternet));
        foreach (string effect in new[] { "[open url]", "[store]", "[leaderboard]", "[android]", "reward video", "imgHint(Clone)", "button off" })
            Assert.DoesNotContain(effect, output);
        Assert.DoesNotContain("NUM_VIDEO", Session.Prefs(prefs));
        // No video count or share time is saved offline, so no countdown was started.
        Assert.DoesNotContain("TIME_SHARE", Session.Prefs(prefs));
    }

    /// <summary>30 level loads; at 35 % a chance, all 30 missing the prompt would happen about twice in a million runs.</summary>
    [Theory]
    [InlineData(6, true, true)]
    [InlineData(5, true, false)]
    [InlineData(6, false, false)]
    public void PastLevelFiveAndOnlineALevelLoadSometimesAsksForARating(int level, bool online, bool asks)
    {
        var commands = new List<string> { online ? "online" : "offline" };
        // Each loop opens the level, shows it and goes back, so the prompt gets 30 chances per
        // session.
        for (int i = 0; i < 30; i++) commands.AddRange(new[] { "tap btnPlay", "wait 1", "show", "tap btnBack", "wait 1" });

        string output = Session.Run(PrefsWith("{\"PLAY_PREF_CURRENT_LEVEL\": \"i" + level + "\", \"PLAY_PREF_DONE_TUTORIAL\": \"i1\"}"),
            commands.ToArray());

        // Every one of the 30 loads must print the level, so an absent prompt cannot come from a
        // level that failed to open.
        Assert.Equal(30, Count(output, "lblLevel \"Level " + level + "/999\""));
        Assert.Equal(asks, output.Contains("pRate(Clone)\n    lblRate \"Rate us\""));
    }
}
