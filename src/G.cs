/*
 * Exposes shared services and scene objects as public static fields, so any code can reach them
 * through G without passing references. Each field stays null until assigned.
 */
using System.Collections.Generic;
using QAHive.Unity;
using UnityEngine;

public static class G
{
    /// <summary>
    /// Starts null, not as an empty list, so it must be created before anything is added to it.
    /// </summary>
    public static List<Component> Services = null;

    public static GameDataService GameDataService;
    public static BotBridge BotBridge;
    public static AudioManager AudioManager;
    public static SceneLoader SceneLoader;
    public static LocSystem LocSystem;
    public static CursorManager CursorManager;
    public static GameState GameState;
    public static GameAnalyticsObj GAO;
    public static Ticker Ticker;
    public static GameOrchestrator GameOrchestrator;
    public static EventBus EventBus;
    public static TooltipSystem TooltipSystem;
    public static DialogueService DialogueService;
    public static GenericCamera Camera;
    public static GameMain Main;
    public static MetaMain MetaMain;
    public static UpgradeGraph Graph;
    public static BasicMenu BasicMenu;
}
