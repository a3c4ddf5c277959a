using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh world: the game's static state as a new process has it, an empty
/// engine at time 0, a new temporary data folder, and its own log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        ReloadStatics();
        Host.Reset(dataPath);
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Host.Quit();
        Console.SetOut(console);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>Sets the game's statics back to their first values, as a new process would have them.</summary>
    static unsafe void ReloadStatics()
    {
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute)) ||
                (type.Namespace ?? "").StartsWith("UnityEngine") || (type.Namespace ?? "").StartsWith("DG")) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    protected string Log => log.ToString();

    /// <summary>Quits, then starts again in a new process's state on the same data folder.</summary>
    protected void Restart()
    {
        Host.Quit();
        ReloadStatics();
        Host.Reset(dataPath);
        StartGame();
    }

    /// <summary>Loads Main and plays until the hall is open (the loading bar takes 1 s).</summary>
    protected void StartGame(float seconds = 1.5f)
    {
        Host.Load("Main");
        Host.Wait(seconds);
    }

    protected static void Wait(float seconds) => Host.Wait(seconds);
    protected static void Click(string path) => Host.Click(path);
    protected static GameObject Find(string path) => Host.Resolve(path);
    protected static bool Shown(string path) => Find(path) != null && Find(path).activeInHierarchy;
    protected static string Text(string path) => (Find(path) ?? throw new Exception("no " + path)).GetComponent<Text>().text;
    protected static DataManager.PlayerData Player => DataManager.inst.playerData;

    protected const string Hall = "Canvas/HallView(Clone)/";
    protected const string SignIn = "Canvas/SignInView(Clone)/";
    protected const string Msg = "Canvas/MsgBox(Clone)/";

    /// <summary>Starts, takes the daily sign-in so that the hall is free, and waits for its reward.</summary>
    protected void StartSignedIn()
    {
        StartGame();
        Click(SignIn + "Data");
        Wait(0.6f);
    }
}
