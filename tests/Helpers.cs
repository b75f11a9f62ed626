using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using external;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared steps: a new player's start, the main menu, a level, a battle, and what the screen shows.
/// </summary>
static class H
{
    static H()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "epicbattle-tests-prefs.txt"));
    }

    public static Game Start()
    {
        Game game = new Game();
        game.Start();
        PlayerPrefs.DeleteAll();
        return game;
    }

    /// <summary>
    /// The main menu, past the splash's 2 s and its fade.
    /// </summary>
    public static Game Menu(Game game = null)
    {
        game = game ?? Start();
        game.Wait(2.6f);
        Assert.Equal("MainMenu", Scene);
        return game;
    }

    /// <summary>
    /// The level after the highest won, opened from the main menu.
    /// </summary>
    public static Game Level(int won = 0)
    {
        Game game = Menu();
        if (won > 0)
        {
            User.WinLevel(won);
        }
        game.Click("Levels");
        game.Wait(0.5f);
        Assert.Equal("lv" + (won + 1), Scene);
        return game;
    }

    /// <summary>
    /// The Epic screen from the main menu, its store up and its loading overlay gone.
    /// </summary>
    public static Game Epic()
    {
        Game game = Menu();
        game.Click("Epic");
        game.Wait(1.5f);
        Assert.Equal("Epic", Scene);
        return game;
    }

    /// <summary>
    /// Runs frames until that scene has loaded.
    /// </summary>
    public static void To(string scene)
    {
        for (int i = 0; i < 120 && Scene != scene; i++)
        {
            Engine.Step();
        }
        Assert.Equal(scene, Scene);
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    public static UserManager User { get { return Singleton<UserManager>.getInstance(); } }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    public static string Text(string name)
    {
        return Find<UnityEngine.UI.Text>(name).text;
    }

    /// <summary>
    /// Taps each point on the map, then waits for the spawn effects to end.
    /// </summary>
    public static void Place(Game game, params int[] xy)
    {
        for (int i = 0; i < xy.Length; i += 2)
        {
            game.Tap(xy[i], xy[i + 1]);
        }
        game.Wait(0.6f);
    }

    /// <summary>
    /// Four of unit 1 beat level 1's enemy; one of unit 2 loses to it. Plays until the end panel shows.
    /// </summary>
    public static void Battle(Game game, bool win)
    {
        if (win)
        {
            Place(game, 330, 120, 330, 200, 330, 280, 330, 360);
        }
        else
        {
            game.Click("15");
            Place(game, 330, 240);
        }
        Assert.True(game.Click("Play"));
        Finish(game, win);
    }

    public static void Finish(Game game, bool win)
    {
        for (int i = 0; i < 60 && GameController.Instance.CurrentState == GameState.Playing; i++)
        {
            game.Wait(0.5f);
        }
        Assert.Equal(win ? GameState.End_Win : GameState.End_Lose, GameController.Instance.CurrentState);
        game.Wait(1.6f);
    }

    /// <summary>
    /// Each line is on the screen (see Game.Look).
    /// </summary>
    public static void Sees(Game game, params string[] lines)
    {
        string[] look = game.Look().Split('\n');
        foreach (string line in lines)
        {
            Assert.Contains(line, look);
        }
    }

    /// <summary>
    /// No line on the screen holds any of these.
    /// </summary>
    public static void Misses(Game game, params string[] parts)
    {
        string look = game.Look();
        foreach (string part in parts)
        {
            Assert.DoesNotContain(part, look);
        }
    }

    public static int Count(Game game, string part)
    {
        return game.Look().Split('\n').Count(line => line.Contains(part));
    }

    public static string Log(Action run)
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            run();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }
}

/// <summary>
/// The editor's part for scenes that the game has none of: the example's Build helpers.
/// </summary>
static class Ed
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        return Build.Obj(name, parent, x, y, z);
    }

    public static void Set(object target, string field, object value)
    {
        Build.Set(target, field, value);
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    public static Camera Cam(float size)
    {
        return Build.Cam(size);
    }

    /// <summary>
    /// A scene of its own, built inside the engine's batch as a scene load does.
    /// </summary>
    public static void Scene(Action build)
    {
        Engine.RegisterScene("Test", build);
        SceneManager.LoadScene("Test");
        Engine.Step();
    }
}
