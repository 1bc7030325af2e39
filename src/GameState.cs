/*
 * Holds the live game data objects that the other services share, and resets or combines them.
 * Init creates each part and sets defaults; ResetAllDataForNewSaveFile repeats the reset but keeps
 * CurrentGameState. ResetDataForRun builds a fresh run from the starting stats plus a debug time
 * bonus. ApplyCoreResultToMeta folds a finished run into meta progress: a level when CatController
 * reports all cats killed, and souls from the kills.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class GameState : MonoBehaviour, IService
{
    ConfigGameStates _configGameStates;

    public RealGameState CurrentGameState;
    public GameStateRunData runData;
    public GameStateStats stats;
    public GameStateTime timeState;
    public GameStateMetaData metaData;
    public GameStatePerspective perspective;
    public GameStateLore Lore;

    public void Init()
    {
        timeState = new GameStateTime();
        stats = new GameStateStats();
        runData = new GameStateRunData();
        metaData = new GameStateMetaData();
        perspective = new GameStatePerspective();
        Lore = new GameStateLore();
        SetDefaults();
    }

    private void SetDefaults()
    {
        CurrentGameState = RealGameState.MetaScene;

        runData.SetDefault();
        stats.SetDefault();
        timeState.SetDefault();
        metaData.SetDefault();
        perspective.SetDefault();
        Lore.SetDefault();
    }
    
    public void ResetAllDataForNewSaveFile()
    {
        runData.SetDefault();
        stats.SetDefault();
        timeState.SetDefault();
        metaData.SetDefault();
        perspective.SetDefault();
        Lore.SetDefault();
    }

    #region Ресурсы

    public void AddResource(ResourceType type, int value)
    {
        runData.AddResource(type, value);
    }

    public float GetResource(ResourceType type)
    {
        return metaData.GetResource(type);
    }

    #endregion

    public void ResetDataForRun()
    {
        runData.SetDefault();
        // Order matters: runData.SetDefault sets currentMaxTimer to 999, which is then
        // overwritten; for example, startTimer 30 with DEBUG_PlusStartTime 5 gives 35.
        runData.currentMaxTimer = stats.startTimer;
        
        runData.currentMaxTimer += CMS.GetConfig<ConfigMain>().DEBUG_PlusStartTime;
        
        runData.currentSize = stats.startRadius;
        runData.currentSpeed = stats.startSpeed;
        runData.currentDamage = stats.startDamage;
        runData.currentTickrate = stats.startDamageTickrate;
        // levelData records the meta level the run started on.
        runData.levelData = metaData.currentLevel;
    }

    public void ApplyCoreResultToMeta()
    {
        if (G.Main.CatController.IsAllCatsKilled && !metaData.isGameCompleted)
        {
            // The level rises only on a full clear and only until completion; for example, with
            // maxLevel 4, clearing level 3 raises it to 4 and marks the game completed, after
            // which clears no longer raise it.
            metaData.currentLevel++;

            if (metaData.currentLevel == metaData.maxLevel)
            {
                metaData.isGameCompleted = true;
            }
        }

        // Souls are added after every run, cleared or not.
        G.GameState.metaData.souls += runData.GetAllKilledCatmanResult();
    }
}
