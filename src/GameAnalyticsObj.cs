/*
 * Sends design events to GameAnalytics once Init has added the SDK components and initialised it;
 * every push method returns early before that. Funnel events go out once per name until
 * SetDefaults clears the list, with the time in game as value. Idea events can repeat, with or
 * without a value. PushEndEvents records the ending and the total prestige count once.
 */
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using System.Collections.Generic;
using UnityEngine;

public class GameAnalyticsObj : MonoBehaviour, IService
{
    bool isInited = false;

    public void Init()
    {
        gameObject.AddComponent<GameAnalytics>();
        gameObject.AddComponent<GA_SpecialEvents>();

        GameAnalytics.Initialize();
        isInited = true;
        SetDefaults();
    }

    /// <summary>
    /// Funnel names already sent; SetDefaults clears it, so after a new game the same steps are
    /// sent again.
    /// </summary>
    public List<string> funnelStrings = new List<string>();

    public int allTimePrestige;

    public void SetDefaults()
    {
        allTimePrestige = 0;
        funnelStrings = new List<string>();
    }

    public void PushFunnelEvent(string s)
    {
        if (!isInited) return;

        // Duplicates are dropped, e.g. pushing "GotEnding" twice sends one event.
        if (funnelStrings.Contains(s)) return;
        funnelStrings.Add(s);

        GameAnalytics.NewDesignEvent("Funnel:" + s, G.GameState.timeState.GetTimeInGame());
    }

    public void PushIdeaEvent(string n, bool withTime = false)
    {
        if (!isInited) return;

        if (!withTime)
            GameAnalytics.NewDesignEvent("MyIdeas:" + n);
        else
            GameAnalytics.NewDesignEvent("MyIdeas:" + n, G.GameState.timeState.GetTimeInGame());
    }

    public void PushIdeaEventWithValue(string n, float value)
    {
        if (!isInited) return;

        GameAnalytics.NewDesignEvent("MyIdeas:" + n, value);
    }

    public void PushEndEvents()
    {
        if (!isInited) return;
        // The funnel push below adds "GotEnding", so this check keeps the prestige total from
        // being sent twice.
        if (funnelStrings.Contains("GotEnding")) return;

        G.GAO.PushFunnelEvent("GotEnding");
        G.GAO.PushIdeaEventWithValue("EndResults:TotalPrestigeCount", allTimePrestige);
    }
}
