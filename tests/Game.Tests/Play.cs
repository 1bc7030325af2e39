using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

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
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        dataDir ??= Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", dataDir);
        Log.Clear();
        Errors.Clear();
        PlayerLoop.Boot(typeof(GameBootstrapper).Assembly);
        Seconds(0.5f);
        return dataDir;
    }

    public static void Seconds(float s) => PlayerLoop.Run(s);

    public static void Load(string scene)
    {
        G.SceneLoader.Load(scene, 0.1f).Forget();
        Seconds(0.5f);
        if (SceneManager.GetActiveScene().name != scene) throw new InvalidOperationException("not in " + scene);
    }

    /// <summary>Boots a new game and opens the meta tree, as the menu's Start does.</summary>
    public static void Meta()
    {
        Boot();
        Click("Canvas/Group/Start");
        Seconds(1f);
    }

    public static UpgradeSlot Slot(string key) => G.Graph.GetAllSlots().First(s => s.SlotId == "CMS/Upgrades/" + key);

    public static string Text(string path) => GameObject.Find(path)?.GetComponent<TMP_Text>()?.text;

    /// <summary>Pointer enter, click and exit on the object at that path, a frame after each.</summary>
    public static void Click(string path)
    {
        var go = GameObject.Find(path) ?? throw new InvalidOperationException("no active object " + path);
        Enter(go);
        foreach (var c in go.GetComponents<IPointerClickHandler>()) c.OnPointerClick(new PointerEventData());
        PlayerLoop.Frame();
        Exit(go);
    }

    public static void Enter(GameObject go)
    {
        foreach (var c in go.GetComponents<IPointerEnterHandler>()) c.OnPointerEnter(new PointerEventData());
        PlayerLoop.Frame();
    }

    public static void Exit(GameObject go)
    {
        foreach (var c in go.GetComponents<IPointerExitHandler>()) c.OnPointerExit(new PointerEventData());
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

    public static void Mouse(Vector3 world) => Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));

    /// <summary>Steers the ray onto the nearest cat until every cat is dead, or the time is up.</summary>
    public static void KillAllCats(float maxSeconds = 40f)
    {
        for (float t = 0; t < maxSeconds && G.Main.CatController.Count > 0; t += 0.2f)
        {
            var ray = G.Main.DeadRay.transform.position;
            var cat = UnityEngine.Object.FindObjectsByType<Catman>(FindObjectsSortMode.None)
                .OrderBy(c => (c.transform.position - ray).sqrMagnitude).FirstOrDefault();
            if (cat != null) Mouse(cat.transform.position);
            Seconds(0.2f);
        }
    }
}
