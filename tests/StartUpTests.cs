/*
 * Checks start-up: a first run must save the starting hints, videos, level and sound and set up
 * the SDK's parts, and a new session on the same prefs folder must read back the game the last one
 * left.
 */
using SDK;
using UnityEngine;
using Xunit;

/// <summary>The start-up, on fresh prefs and on a prefs folder that holds a game.</summary>
public class StartUpTests
{
    [Fact]
    public void FirstRunSavesTheStartingGameAndSetsUpTheSdk()
    {
        InProcessGame.Start();

        Assert.Equal(3, InProcessGame.HintsAtStart);
        Assert.Equal(5, InProcessGame.VideosAtStart);
        Assert.Equal(1, InProcessGame.LevelAtStart);
        Assert.False(InProcessGame.MutedAtStart);
        Assert.True(InProcessGame.LevelsLoadedAtStart);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAY_PREF_FIRST_PLAY"));
        Assert.Equal(1, PlayerPrefs.GetInt("PLAY_PREF_SOUND"));
        var sdk = SDKManager.Instance;
        Assert.NotNull(sdk.Native);
        Assert.NotNull(sdk.Iap);
        Assert.NotNull(sdk.Center);
        Assert.NotNull(sdk.Noti);
    }

    [Fact]
    public void RestartReadsTheSavedGame()
    {
        string prefs = Session.NewPrefs();
        // The first session spends one of the three starting hints, so the restarted one must show
        // 2 and no tutorial.
        Session.Run(prefs, "tap btnPlay", "wait 2", "tap btnHint", "wait 1");

        string output = Session.Run(prefs, "tap btnPlay", "wait 2", "show");

        Assert.Contains("lblNumHint \"2\"", output);
        Assert.DoesNotContain("pTutorial", output);
    }
}
