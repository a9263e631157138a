// Test helpers: a fresh run of the engine stand-in with the game's folders, and frames.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static readonly string Repo = FindRepo();

    static string FindRepo()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return d.FullName;
        throw new InvalidOperationException("repository not found");
    }

    /// <summary>Clears the engine, points the game at the repository's data and at a new save folder.</summary>
    public static string NewRun()
    {
        Engine.Reset();
        Application.dataPath = Path.Combine(Repo, "src");
        string saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
        s_Common.inputIsBlocked = false;
        s_TextData.textWereLoaded = false;
        s_TextData.LoadTexts();
        return saves;
    }

    public static void Frames(int count, float seconds = 1f / 30)
    {
        for (int i = 0; i < count; i++) Engine.Step(seconds);
    }

    /// <summary>Runs frames until the condition holds (at most a minute of game time).</summary>
    public static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 1800 && !condition(); i++) Engine.Step(1f / 30);
        Assert.True(condition(), "condition not reached");
    }

    public static void Click()
    {
        Input.Set("mouse 0", true);
        Engine.Step(1f / 30);
        Input.Set("mouse 0", false);
    }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
