using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the game as the Player does: a fresh data folder, the bootstrapper, then simulated frames.
/// </summary>
public static class Play
{
    public static readonly List<string> Log = new List<string>();
    public static readonly List<string> Errors = new List<string>();

    static Play()
    {
        Application.logMessageReceived += (text, stack, type) =>
        {
            Log.Add(text);
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(text + "\n" + stack);
        };
    }

    /// <summary>Starts the game on a new (or the given) data folder and runs until the menu is up.</summary>
    public static string Boot(string dataDir = null)
    {
        dataDir ??= Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", dataDir);
        Log.Clear();
        Errors.Clear();
        PlayerLoop.Boot(typeof(GameBootstrapper).Assembly);
        Seconds(0.5f);
        return dataDir;
    }

    public static void Seconds(float s) => PlayerLoop.Run(s);

    /// <summary>Pointer enter, click and exit on the object at that path, a frame after each.</summary>
    public static void Click(string path)
    {
        var go = GameObject.Find(path) ?? throw new InvalidOperationException("no active object " + path);
        var data = new PointerEventData();
        foreach (var c in go.GetComponents<IPointerEnterHandler>()) c.OnPointerEnter(data);
        PlayerLoop.Frame();
        foreach (var c in go.GetComponents<IPointerClickHandler>()) c.OnPointerClick(data);
        PlayerLoop.Frame();
        foreach (var c in go.GetComponents<IPointerExitHandler>()) c.OnPointerExit(data);
        PlayerLoop.Frame();
    }

    /// <summary>Left button down one frame and up the next, at the mouse.</summary>
    public static void Press()
    {
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame();
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame();
    }
}
