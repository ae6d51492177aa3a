/*
 * Shared base for whole-game tests: its helpers start the game, change scenes, connect a
 * controller and find components, and they reach the live game through the static Game.instance.
 * The scene and controller helpers advance the host before returning, so their effect is visible
 * to the next assertion. Tests run one at a time because that instance, the host and Application
 * state are shared by all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as the example does, with its own data folder; what the
/// engine logs is kept, and an exception logged fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps the save and log files of one test out of every other test's
    /// folder.
    /// </summary>
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<(LogType type, string message, string stack)> logged = new List<(LogType, string, string)>();

    protected GameTest()
    {
        Application.persistentDataPath = dataDir;
    }

    protected Game StartGame(string scene = null, bool mobile = false)
    {
        Game game = GameWorld.Build(mobile);
        // Messages logged while Build runs are not recorded, because this handler is added only
        // after it returns.
        Application.logMessageReceived += (message, stack, type) => logged.Add((type, message, stack));
        if (scene != null) ChangeScene(scene);
        return game;
    }

    protected static void ChangeScene(string scene)
    {
        Game.instance.sceneManager.ChangeScene(scene, null, null);
        // Advances the host by 0.1 s so the scene change has taken effect when the caller
        // continues.
        Host.Run(0.1f);
    }

    protected static void ConnectController()
    {
        Rewired.ReInput.controllers.joystickCount = 1;
        Host.Frame();
    }

    protected static T Find<T>() where T : Component
    {
        foreach (GameObject root in Host.RootObjects)
        {
            // Includes inactive children; roots are searched in order, the first match wins, and
            // null comes back if none has one.
            T found = root.GetComponentInChildren<T>(true);
            if (found != null) return found;
        }
        return null;
    }

    protected List<string> Logged(LogType type)
    {
        return logged.FindAll(l => l.type == type).ConvertAll(l => l.message);
    }

    protected static string SavePath(string file = "save.dat") { return Path.Combine(Application.persistentDataPath, file); }

    public void Dispose()
    {
        // Reset runs before the assertion, so the host is cleared even when the assertion fails;
        // the message and stack of each logged exception appear in the failure.
        Host.Reset();
        Assert.Empty(logged.FindAll(l => l.type == LogType.Exception).ConvertAll(l => l.message + "\n" + l.stack));
    }
}
