/*
 * Global settings entity: debug overrides for start time, level and lore state, plus switches for
 * the start text, lore, bot, fading and the localization screen.
 */
using UnityEngine;

[System.Serializable]
public class ConfigMain : EntityComponentDefinition
{
    public bool rewriteLocWithRus = false;
    
    [Header("Game")]
    public bool skipStartRunText;
    public int DEBUG_PlusStartTime;
    public int DEBUG_OverrideStartLevel;
    public LoreState DEBUG_loreStartState;
    public bool skipLore;

    [Header("BotLogic")]
    public bool createBot;
    
    [Header("Fade settings")]
    public bool showFading = true;
    
    [Header("Localization settings")]
    public bool showLocOnStart = true;
}
