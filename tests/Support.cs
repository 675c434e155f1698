using System;
using System.Diagnostics;
using System.IO;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (example/) as a player does: a child process with its own prefs folder, fed typed commands.
/// </summary>
public static class Session
{
    public static string NewPrefs()
    {
        return Directory.CreateTempSubdirectory("matchstick-test-").FullName;
    }

    /// <summary>Runs the host on that prefs folder with these commands (then quit) and returns what it printed.</summary>
    public static string Run(string prefs, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        start.ArgumentList.Add("--prefs");
        start.ArgumentList.Add(prefs);
        using (var process = Process.Start(start))
        {
            foreach (var command in commands) process.StandardInput.WriteLine(command);
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output + error.Result);
            Assert.DoesNotContain("[exception]", output);
            return output;
        }
    }

    /// <summary>Runs the host on a fresh prefs folder.</summary>
    public static string Fresh(params string[] commands)
    {
        return Run(NewPrefs(), commands);
    }

    /// <summary>The saved PlayerPrefs of a prefs folder, as the stand-in keeps them.</summary>
    public static string Prefs(string prefs)
    {
        return File.ReadAllText(Path.Combine(prefs, "playerprefs.json"));
    }
}

/// <summary>
/// The game started once in this test process, as SceneMenu starts it, on fresh prefs: the game's singletons
/// latch for the rest of a process, as in Unity, so in-process tests share this one start.
/// </summary>
public static class InProcessGame
{
    static bool started;
    public static int HintsAtStart, VideosAtStart, LevelAtStart;
    public static bool MutedAtStart, LevelsLoadedAtStart;

    public static void Start()
    {
        if (started) return;
        started = true;
        EngineHost.PersistentDataPath = Session.NewPrefs();
        Scenes.Register();
        CSingleton<CGameManager>.Instance.Init();
        HintsAtStart = CGameManager.Instance.CurHint;
        VideosAtStart = CGameManager.Instance.CurVideo;
        LevelAtStart = CGameManager.Instance.CurLevel;
        MutedAtStart = CAudioManager.Instance.IsMuted();
        LevelsLoadedAtStart = CDataManager.Instance.QuizzData != null && CDataManager.Instance.QuizzData.quizzes.Count > 0;
        EngineHost.Step();
    }

    /// <summary>Opens MainScene and puts this level (its "type:expression[:matrix]:condition" form) on the map.</summary>
    public static MapController Board(string level)
    {
        Start();
        EngineHost.LoadScene("MainScene");
        var map = GameObject.Find("MAP_CONTROLLER").GetComponent<MapController>();
        foreach (Transform child in map.transform) UnityEngine.Object.DestroyImmediate(child.gameObject);
        map.LoadMap(new DetailModel(level));
        EngineHost.Step();
        return map;
    }

    /// <summary>Taps a stick of the loaded board as a finger would and lets its flight and the check run.</summary>
    public static void Tap(LineController stick)
    {
        stick.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        EngineHost.Wait(1f);
    }

    /// <summary>What the game and the stand-ins print while this runs.</summary>
    public static string Printed(Action action)
    {
        var old = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); }
        finally { Console.SetOut(old); }
        return printed.ToString();
    }
}
