using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using QAHive.Unity;
using UnityEngine;

/// <summary>
/// The game's start: creates every service on one DontDestroyOnLoad holder, fills G, initializes them in
/// dependency order, loads the save and opens the menu.
/// </summary>
public static class GameBootstrapper
{
    public static GameObject serviceHolder;

    [RuntimeInitializeOnLoadMethod]
    public static void Bootstrap()
    {
        // GameDataService reads BotContext in a field initializer, so this runs before any service exists.
        BotContext.Detect();
        CMS.Init();
        R.InitAll();

        serviceHolder = new GameObject("Services");
        Object.DontDestroyOnLoad(serviceHolder);
        G.Services = new List<Component>();

        // The order of creation is the order of Init: each service finds what its Init uses.
        G.GameDataService = AddService<GameDataService>();
        G.BotBridge = AddService<BotBridge>();
        G.AudioManager = AddService<AudioManager>();
        G.SceneLoader = AddService<SceneLoader>();
        G.LocSystem = AddService<LocSystem>();
        G.CursorManager = AddService<CursorManager>();
        G.GameState = AddService<GameState>();
        G.GAO = AddService<GameAnalyticsObj>();
        G.Ticker = AddService<Ticker>();
        G.GameOrchestrator = AddService<GameOrchestrator>();
        G.EventBus = AddService<EventBus>();
        G.TooltipSystem = AddService<TooltipSystem>();
        G.DialogueService = AddService<DialogueService>();
        G.BasicMenu = AddService<BasicMenu>();

        foreach (var service in G.Services)
        {
            ((IService)service).Init();
        }

        G.GameDataService.LoadGameDataAfterBootstrap();

        if (BotContext.IsBotRun || CMS.GetConfig<ConfigMain>().createBot)
        {
            G.BotBridge.CreateBot();
        }

        G.SceneLoader.Load("Menu", 0f).Forget();
    }

    private static T AddService<T>() where T : Component
    {
        var service = serviceHolder.AddComponent<T>();
        G.Services.Add(service);
        return service;
    }

    /// <summary>
    /// Instantiates the UI prefab of that name under the service holder.
    /// </summary>
    public static GameObject CreateUIPanel(string name)
    {
        return Object.Instantiate(Resources.Load<GameObject>("UI/" + name), serviceHolder.transform);
    }
}
