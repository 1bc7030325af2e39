/*
 * Keeps the game save in PlayerPrefs as JSON. Init reads the metadata entry to learn whether a
 * save exists. LoadGameDataAfterBootstrap then either applies the stored save to the game state,
 * localisation and analytics, or starts a new game that is saved at once. Save captures those
 * services back into a GameSaveData, skips writing when the JSON is unchanged, and updates the
 * metadata entry. In a bot run nothing is read from or written to PlayerPrefs. Init must run
 * before loading or saving, and the game state and other services it touches must already exist.
 */
using System;
using UnityEngine;

public class GameDataService : MonoBehaviour, IService
{
    // === Ключи для сохранений ===
    private const string SAVE_KEY = "game_save";
    private const string META_KEY = "save_meta";
    private const string UNREAD_SAVE_KEY = "game_save_unread";
    private const int CURRENT_SAVE_VERSION = 1;

    /// <summary>
    /// Read once when the service is created; in a bot run every load starts a new game and nothing
    /// is persisted.
    /// </summary>
    private bool _persist = !BotContext.IsBotRun;

    // === События ===
    public event Action OnSaveLoaded;
    public event Action OnSaveCompleted;

    // === Состояние ===
    private SaveMetadata _metadata;
    private bool _isInitialized = false;
    private bool _hasValidSave = false;

    public bool HasValidSave => _hasValidSave;
    /// <summary>
    /// Valid only after Init, which sets _metadata on every path.
    /// </summary>
    public DateTime LastSaveTime => _metadata.lastSaveTime;
    public int PlayTimeSeconds => _metadata.playTimeSeconds;

    public void Init()
    {
        LoadMetadataFromJSON();
        _isInitialized = true;
        UnityEngine.Debug.Log($"Save service initialized. Has save: {_hasValidSave}");
    }

    public void LoadGameDataAfterBootstrap()
    {
        // Before Init this does nothing, so the game state keeps its defaults.
        if (!_isInitialized) return;

        // A save is applied only when metadata was read, the save key exists and persistence is
        // on; every other case starts a new game.
        if (_hasValidSave && PlayerPrefs.HasKey(SAVE_KEY) && _persist)
        {
            try
            {
                string json = PlayerPrefs.GetString(SAVE_KEY);
                if (string.IsNullOrEmpty(json))
                {
                    UnityEngine.Debug.LogWarning("Empty save data");
                    CreateNewGame();
                    return;
                }

                // A parse or apply error is caught below, so a broken save falls back to a new
                // game.
                GameSaveData saveData = UnityEngine.JsonUtility.FromJson<GameSaveData>(json);
                ApplySaveData(saveData);

                UnityEngine.Debug.Log($"Game loaded. Save time: {_metadata.lastSaveTime}");
                OnSaveLoaded?.Invoke();
            }
            catch (Exception e)
            {
                // The save that failed to apply is logged and kept under its own key, since the
                // new game is saved over it.
                UnityEngine.Debug.LogException(e);
                PlayerPrefs.SetString(UNREAD_SAVE_KEY, PlayerPrefs.GetString(SAVE_KEY));
                CreateNewGame();
            }
        }
        else
        {
            CreateNewGame();
        }
    }

    public void Save(bool force = false)
    {
        if (!_persist) return;

        if (!_isInitialized)
        {
            UnityEngine.Debug.LogWarning("Save service not initialized");
            return;
        }

        GameSaveData saveData = CaptureGameData();
        saveData.saveVersion = CURRENT_SAVE_VERSION;
        saveData.saveTime = DateTime.Now;

        string json = UnityEngine.JsonUtility.ToJson(saveData);

        // The comparison covers the whole JSON string, so a save is skipped only when every
        // captured field is unchanged; force writes anyway.
        string currentSave = PlayerPrefs.GetString(SAVE_KEY, "");
        if (!force && currentSave == json)
        {
            UnityEngine.Debug.Log("Save skipped - no changes detected");
            return;
        }

        PlayerPrefs.SetString(SAVE_KEY, json);
        PlayerPrefs.Save();

        _metadata.lastSaveTime = saveData.saveTime;
        _metadata.totalSaveCount++;
        // This is rounded real time since the application started, not a total across sessions;
        // for example, 125.6 seconds after launch stores 126.
        _metadata.playTimeSeconds = Mathf.RoundToInt(Time.realtimeSinceStartup);
        SaveMetadataToJSON();

        // A completed write marks the save valid, which turns on the quit and pause autosaves.
        _hasValidSave = true;
        OnSaveCompleted?.Invoke();
    }

    public void DeleteSave()
    {
        if (!_persist) return;

        // Only the stored keys are removed; the in-memory game state is untouched, which is why
        // ResetToDefault follows with CreateNewGame.
        PlayerPrefs.DeleteKey(SAVE_KEY);
        PlayerPrefs.DeleteKey(META_KEY);
        PlayerPrefs.Save();

        // Fresh metadata zeroes the save count and play time.
        _metadata = new SaveMetadata();
        _hasValidSave = false;

        UnityEngine.Debug.Log("Save deleted");
    }

    public void ResetToDefault()
    {
        DeleteSave();
        CreateNewGame();
        // Clearing firstStart lets TryStartShowLanguage open the language panel again.
        G.GameState.timeState.firstStart = false;
        UnityEngine.Debug.Log("Game reset to default");
    }

    // === Приватные методы ===

    private GameSaveData CaptureGameData()
    {
        // timeState prepares its data before it is captured, pairing with LoadData after a save is
        // applied.
        G.GameState.timeState.SaveData();
        GameStateData gameStateData = new GameStateData()
        {
            realGameState = G.GameState.CurrentGameState,
            language = G.LocSystem.language,
        };

        // The save holds references to the live state objects, which are serialized when Save
        // calls ToJson.
        return new GameSaveData
        {
            resState = G.GameState.runData,
            stats = G.GameState.stats,
            timeState = G.GameState.timeState,
            metaData = G.GameState.metaData,
            loreData = G.GameState.Lore,
            gameState = gameStateData,
            allTimePrestige = G.GAO.allTimePrestige
        };
    }

    private void ApplySaveData(GameSaveData data)
    {
        // Objects from the save replace the game state's own, so any reference taken to the old
        // objects before loading no longer reflects the game state.
        G.GameState.CurrentGameState = data.gameState.realGameState;
        G.GameState.runData = data.resState;
        G.GameState.stats = data.stats;
        G.GameState.timeState = data.timeState;
        G.GameState.metaData = data.metaData;
        G.GameState.Lore = data.loreData;
        // LoadData runs after timeState is replaced, so it works on the loaded object.
        G.GameState.timeState.LoadData();
        G.GAO.allTimePrestige = data.allTimePrestige;
        G.LocSystem.language = data.gameState.language;
        G.LocSystem.UpdateTexts();
    }

    private void CreateNewGame()
    {
        UnityEngine.Debug.Log("Creating new game");

        // ResetAllDataForNewSaveFile leaves CurrentGameState as it was.
        G.GameState.ResetAllDataForNewSaveFile();
        G.GAO.SetDefaults();

        // The flag is cleared first, but the forced Save sets it again whenever persistence is on;
        // in a bot run it stays false.
        _hasValidSave = false;
        Save(force: true);
    }

    private void LoadMetadataFromJSON()
    {
        if (PlayerPrefs.HasKey(META_KEY) && _persist)
        {
            try
            {
                string json = PlayerPrefs.GetString(META_KEY);
                _metadata = UnityEngine.JsonUtility.FromJson<SaveMetadata>(json);

                // Metadata alone is not enough: a save counts only if the save key is also
                // present.
                _hasValidSave = PlayerPrefs.HasKey(SAVE_KEY);
            }
            catch
            {
                // Metadata that fails to parse counts as no save.
                _metadata = new SaveMetadata();
                _hasValidSave = false;
            }
        }
        else
        {
            _metadata = new SaveMetadata();
            _hasValidSave = false;
        }
    }

    private void SaveMetadataToJSON()
    {
        if (!_persist) return;

        string json = UnityEngine.JsonUtility.ToJson(_metadata);
        PlayerPrefs.SetString(META_KEY, json);
        PlayerPrefs.Save();
    }

    private void OnApplicationQuit()
    {
        // Autosaves on quit only after a save was written or read, and only if something changed.
        if (_isInitialized && _hasValidSave)
        {
            Save(force: false);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves when the app is paused, not when it resumes.
        if (_isInitialized && pauseStatus && _hasValidSave)
        {
            Save(force: false);
        }
    }

    // === Вспомогательный класс для метаданных ===
    [Serializable]
    private class SaveMetadata
    {
        public int version = 1;
        public DateTime lastSaveTime;
        public int totalSaveCount;
        public int playTimeSeconds;
    }
}

[Serializable]
public class GameSaveData
{
    /// <summary>
    /// saveVersion is set to CURRENT_SAVE_VERSION on every save.
    /// </summary>
    public int saveVersion;
    public DateTime saveTime;

    public GameStateRunData resState;
    public GameStateStats stats;
    public GameStateTime timeState;
    public GameStateMetaData metaData;
    public GameStateLore loreData;
    public GameStateData gameState;

    public int allTimePrestige;
}

[Serializable]
public class GameStateData
{
    public RealGameState realGameState;
    public string language;
}

[Serializable]
public class WeightedEntityData
{
    public string address;
    public float weight;
}

[Serializable]
public class UpgradeSlotSaveData
{
    public string slotId;
    public bool isRevealed;
    public int currentLevel;
    public int maxLevel;
}
