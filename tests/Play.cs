using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state, PlayerPrefs and the scripts' static events are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a save folder of the test's own.</summary>
static class Play
{
    public static string Save;

    /// <summary>A new start of the program: fresh engine and script statics, then the garage scene.</summary>
    public static void Start(string save = null)
    {
        Engine.Reset();
        foreach (var type in typeof(GameDB).Assembly.GetTypes())
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
        Application.persistentDataPath = Save = save ?? Directory.CreateTempSubdirectory().FullName;
        Scenes.Start();
        Host.Frames(2 * Host.FrameTime);
    }

    /// <summary>Started and past the garage's loading overlay.</summary>
    public static void Garage(string save = null)
    {
        Start(save);
        Host.Do("wait 2");
    }

    /// <summary>In level n with the car that SceneLoader names.</summary>
    public static void Level(int n)
    {
        Garage();
        SceneLoader.OpenLavel(n);
        Host.Frames(0.1f);
    }

    public static GameObject Object(string name) => Engine.Objects.First(go => go.name == name);
    public static T Get<T>(string name) => Object(name).GetComponent<T>();
    public static string Text(string name) => Get<UILabel>(name).text;
    public static bool Shown(string name) => Engine.Objects.Any(go => go.name == name && Host.Visible(go));
    public static GameDB DB => Get<GameDB>("DATABASE");
    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public static string Log(Action action)
    {
        var before = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(before); }
        return log.ToString();
    }
}
