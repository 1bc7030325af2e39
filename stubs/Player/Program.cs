// Stand-in for the host part of Unity's player (DESIGN §4): starts the game as Unity would, runs simulated
// frames and takes one command a line from standard input; Application.Quit ends it, and end of input quits it
// as a closed player window does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

PlayerLoop.Boot(Assembly.Load("Game"));
PlayerLoop.Frame();

string line;
while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
    string arg = parts.Length > 1 ? parts[1].Trim() : "";
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (parts[0])
        {
            case "wait": PlayerLoop.Run(Num(arg)); break;
            case "mouse": Mouse(arg); break;
            case "click" when arg == "": Button(true); Button(false); break;
            case "click": Pointer(arg, "enter", "click", "exit"); break;
            case "press": Button(true); break;
            case "release": Button(false); break;
            case "enter": Pointer(arg, "enter"); break;
            case "exit": Pointer(arg, "exit"); break;
            case "scroll": Input.Scroll(Num(arg)); PlayerLoop.Frame(); break;
            case "dump": Dump(arg); break;
            case "quit": Application.Quit(); PlayerLoop.Frame(); break;
            default: Console.WriteLine($"unknown command '{parts[0]}'"); break;
        }
    }
    catch (Exception e) { Debug.LogException(e); }
}
if (!PlayerLoop.QuitRequested) { Application.Quit(); PlayerLoop.Frame(); }
return 0;

static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

static void Mouse(string arg)
{
    var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Num).ToArray();
    var cam = Camera.main;
    if (cam == null) { Console.WriteLine("no camera"); return; }
    Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(xy[0], xy[1], 0)));
    PlayerLoop.Frame();
}

static void Button(bool down)
{
    Input.SetMouseButton(0, down);
    PlayerLoop.Frame();
}

// Calls the handlers directly on the object found by path, with an empty PointerEventData, unlike
// Unity, whose EventSystem picks its target by raycasting from the pointer and fills in the event
// data.
static void Pointer(string path, params string[] steps)
{
    var go = GameObject.Find(path);
    if (go == null) { Console.WriteLine($"no active object '{path}'"); return; }
    var data = new PointerEventData();
    foreach (var step in steps)
    {
        foreach (var c in go.GetComponents<Component>().ToList())
        {
            try
            {
                if (step == "enter" && c is IPointerEnterHandler e) e.OnPointerEnter(data);
                if (step == "click" && c is IPointerClickHandler k) k.OnPointerClick(data);
                if (step == "exit" && c is IPointerExitHandler x) x.OnPointerExit(data);
            }
            catch (Exception ex) { Debug.LogException(ex); }
        }
        PlayerLoop.Frame();
    }
}

static void Dump(string path)
{
    List<GameObject> roots;
    if (path != "")
    {
        var go = GameObject.Find(path);
        if (go == null) { Console.WriteLine($"no active object '{path}'"); return; }
        roots = new List<GameObject> { go };
    }
    else roots = World.SceneRoots.Concat(World.DdolRoots).ToList();
    Print(roots, 0);
}

static void Print(List<GameObject> objects, int depth)
{
    var active = objects.Where(g => g != null && g.activeInHierarchy).ToList();
    for (int i = 0; i < active.Count; i++)
    {
        var go = active[i];
        int same = 1;
        while (i + same < active.Count && active[i + same].name == go.name && active[i + same].transform.childCount == 0 && go.transform.childCount == 0) same++;
        var line = new string(' ', depth * 2) + go.name + (same > 1 ? $" x{same}" : "");
        var text = go.GetComponent<TMP_Text>();
        if (text != null) line += $"  \"{TMPEffects.TextProcessing.RichText.Strip(text.text).Replace("\n", "\\n")}\"";
        var slider = go.GetComponent<Slider>();
        if (slider != null) line += $"  [{slider.value.ToString("0.00", CultureInfo.InvariantCulture)}]";
        Console.WriteLine(line);
        Print(Enumerable.Range(0, go.transform.childCount).Select(c => go.transform.GetChild(c).gameObject).ToList(), depth + 1);
        i += same - 1;
    }
}
