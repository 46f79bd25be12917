using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as the Unity player starts a run: the game's and the engine's static fields as at
/// start, the settings cleared, and a new save folder unless a restart keeps the old one. Tests drive the
/// scene that example/ builds through its typed commands.
/// </summary>
public static class Fresh
{
    static Dictionary<FieldInfo, object> s_Initial;

    static readonly string[] Settings = { "FB_USER_ID", "FB_FIRST_NAME", "FB_LAST_NAME", "FB_LOGIN_ERROR", "UNITY_ADS", "UNITY_INTERNET_REACHABILITY" };

    static readonly string[][] Segments = { new[] { "pink" }, new[] { "blue" }, new[] { "yellow" }, new[] { "blue", "pink" }, new[] { "yellow", "blue" }, new[] { "yellow", "pink" }, new[] { "yellow", "blue", "pink" }, new[] { "gem" } };

    /// <summary>A new run: fresh statics and settings; a new save folder unless one is given.</summary>
    public static void Start(string dataPath = null)
    {
        IEnumerable<FieldInfo> fields = new[] { typeof(GameManager).Assembly, typeof(UnityEngine.Object).Assembly }
            .SelectMany(a => a.GetTypes()).Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        s_Initial ??= fields.ToDictionary(f => f, f => f.GetValue(null));
        foreach (KeyValuePair<FieldInfo, object> field in s_Initial)
            field.Key.SetValue(null, field.Value == null || field.Value is string || field.Value.GetType().IsValueType ? field.Value : Activator.CreateInstance(field.Value.GetType()));
        foreach (string setting in Settings)
            Environment.SetEnvironmentVariable(setting, null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath ?? Directory.CreateTempSubdirectory("game-test").FullName);
    }

    public static GameHost Game(string dataPath = null)
    {
        Start(dataPath);
        return new GameHost();
    }

    /// <summary>A new run on the same save folder, after the settings that a test gives.</summary>
    public static GameHost Restart(params (string name, string value)[] settings)
    {
        Start(Application.persistentDataPath);
        foreach ((string name, string value) in settings)
            Environment.SetEnvironmentVariable(name, value);
        return new GameHost();
    }

    /// <summary>A run whose tutorial was already seen.</summary>
    public static GameHost Played()
    {
        Start();
        PlayerPrefs.SetInt(GameManager.FIRSTTIMEPLAYING, 1);
        return new GameHost();
    }

    public static string Text(string name)
    {
        return GameObject.Find(name)?.GetComponent<Text>().text;
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Runs frames until the condition holds; fails once that many seconds have passed both in frames
    /// and in real time (the Parse tasks run on other threads).
    /// </summary>
    public static void Until(Func<bool> condition, double seconds = 30)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60 || clock.Elapsed.TotalSeconds < seconds, "the condition did not come true in " + seconds + " seconds");
            Engine.Frame();
        }
    }

    /// <summary>What the action prints on the console.</summary>
    public static string Printed(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Runs a coroutine of the game on the scene's frames until it ends.</summary>
    public static void Run(IEnumerator routine)
    {
        Coroutine coroutine = GameObject.Find("GameManager").GetComponent<GameManager>().StartCoroutine(routine);
        bool done = false;
        GameObject.Find("GameManager").GetComponent<GameManager>().StartCoroutine(After(coroutine, () => done = true));
        Until(() => done);
    }

    static IEnumerator After(Coroutine coroutine, Action then)
    {
        yield return coroutine;
        then();
    }

    /// <summary>Runs one of LeaderboardDataManager's coroutines to its end; they poll the Parse tasks.</summary>
    public static void Drain(IEnumerator routine)
    {
        while (routine.MoveNext())
            Thread.Sleep(1);
    }

    /// <summary>Calls with a callback and waits for it, which runs on another thread.</summary>
    public static T Answer<T>(Action<Action<T>> call)
    {
        T answer = default(T);
        using (ManualResetEventSlim done = new ManualResetEventSlim())
        {
            call(a => { answer = a; done.Set(); });
            Assert.True(done.Wait(5000), "no answer came");
        }
        return answer;
    }

    public static void OnBoard(string id, string name, int score)
    {
        Drain(LeaderboardDataManager.CreateUserIfNotExists(id, name, "Doe", LOGINTYPE.FACEBOOK, () => { }, null));
        Answer<bool>(done => LeaderboardDataManager.UpdateScore(id, score, () => done(true)));
    }

    /// <summary>The colours that the wheel's angle says to hit.</summary>
    public static string[] ToHit()
    {
        return Segments[(int)Math.Round(GameObject.Find("Wheel").transform.eulerAngles.z / 45) % 8];
    }

    /// <summary>A hole whose geemy is fully up and of a colour to hit (or not), else -1.</summary>
    public static int Find(bool right)
    {
        return Array.FindIndex(GameObject.Find("Holes").GetComponentsInChildren<GeemyActions>(),
            h => h.m_transGeemies.localPosition.y > 0.6f && h.m_Geemies.Any(g => g.activeSelf && ToHit().Contains(g.name) == right));
    }

    /// <summary>Waits for such a geemy; its hole.</summary>
    public static int UpHole(bool right)
    {
        Until(() => Find(right) >= 0);
        return Find(right);
    }

    public static string Colour(int hole)
    {
        return GameObject.Find("Hole" + hole).GetComponent<GeemyActions>().m_Geemies.First(g => g.activeSelf).name;
    }
}

public static class Player
{
    /// <summary>Plays until the points pass the given ones, then lets a geemy go; the points at game over.</summary>
    public static int PlayToGameOver(this GameHost game, int above = 0)
    {
        game.Command("click btnPlay");
        game.PlayUntil(() => GameManager.m_nPoints > above);
        Fresh.Until(() => Fresh.Shown("btnReplay"));
        return GameManager.m_nPoints;
    }

    /// <summary>Plays as a careful player until the condition holds: taps each right geemy, and each gem, once it is up.</summary>
    public static void PlayUntil(this GameHost game, Func<bool> condition, double seconds = 150)
    {
        GeemyActions[] holes = GameObject.Find("Holes").GetComponentsInChildren<GeemyActions>();
        HashSet<GeemyActions> tapped = new HashSet<GeemyActions>();
        Fresh.Until(() =>
        {
            tapped.RemoveWhere(h => !h.m_bActive);
            int hole = Array.FindIndex(holes, h => !tapped.Contains(h) && h.m_transGeemies.localPosition.y > 0.6f
                && h.m_Geemies.Any(g => g.activeSelf && (g.name == "gem" || Fresh.ToHit().Contains(g.name))));
            if (hole >= 0)
            {
                tapped.Add(holes[hole]);
                game.Command("tap " + hole);
            }
            return condition();
        }, seconds);
    }
}
