/*
 * Tests persistence across restarts and the bot bridge over a named pipe. The save test quits,
 * then reboots on the same data folder, then resets, then boots on an unreadable save. The bot
 * test hosts the pipe server on a worker thread while the main thread steps frames, and checks the
 * event order, the run length and the quit without a save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SaveAndBotTests
{
    [Fact]
    public void QuitSavesAndRestartRestoresSoulsLevelLoreAndTree_AndResetToDefaultClearsThem()
    {
        Play.Meta();
        // The data folder is kept so later boots reuse the same save.
        var dir = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
        // Ten souls minus the damage cost of 3 should be restored as 7.
        G.GameState.metaData.souls = 10;
        Play.Click("Tree/Graph/damage");
        G.GameState.metaData.currentLevel = 2;
        G.GameState.Lore.NextState();
        // Quit followed by a frame writes the save before the reboot.
        Application.Quit();
        PlayerLoop.Frame();

        Play.Boot(dir);
        Assert.True(G.GameDataService.HasValidSave);
        Assert.Equal(7, G.GameState.metaData.souls);
        Assert.Equal(2, G.GameState.metaData.currentLevel);
        Assert.Equal(LoreState.FirstLoose, G.GameState.Lore.State);
        Assert.Equal(9, G.GameState.stats.startDamage);
        Play.Click("Canvas/Group/Start");
        Play.Seconds(1f);
        Assert.Equal(1, Play.Slot("damage").State.CurrentLevel);
        Assert.True(Play.Slot("speed").gameObject.activeSelf);

        // After a reset, a boot starts from defaults with StartTalk, an empty tree and less than 1
        // s of play time.
        G.GameDataService.ResetToDefault();
        Play.Boot(dir);
        Assert.Equal(0, G.GameState.metaData.souls);
        Assert.Equal(0, G.GameState.metaData.currentLevel);
        Assert.Equal(LoreState.StartTalk, G.GameState.Lore.State);
        Assert.Empty(G.GameState.metaData.metaTreeData);
        Assert.InRange(G.GameState.timeState.GetTimeInGame(), 0f, 1f);
        Assert.Empty(Play.Errors);

        // A save missing most fields logs an exception on boot. The raw text is copied to
        // game_save_unread and the game starts with 0 souls.
        const string unreadable = "{\"metaData\":{\"souls\":5}}";
        PlayerPrefs.SetString("game_save", unreadable);
        PlayerPrefs.Save();
        Play.Boot(dir);
        Assert.Contains(Play.Errors, e => e.Contains("NullReferenceException"));
        Assert.Equal(unreadable, PlayerPrefs.GetString("game_save_unread"));
        Assert.Equal(0, G.GameState.metaData.souls);
    }

    [Fact]
    public void BotRunSendsItsEventsInOrderThenQuitsWithoutASave()
    {
        // A unique pipe name keeps test runs from sharing a pipe.
        var pipe = "game-tests-" + Guid.NewGuid().ToString("N");
        var events = new List<string>();
        using var server = new NamedPipeServerStream(pipe, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        // The host reads newline-delimited JSON and records each type. It answers GameStarted with
        // a 5 s auto-stopping Start command and stops at GameFinished.
        var host = Task.Run(() =>
        {
            server.WaitForConnection();
            var reader = new StreamReader(server, new UTF8Encoding(false));
            var writer = new StreamWriter(server, new UTF8Encoding(false)) { AutoFlush = true };
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var type = JsonDocument.Parse(line).RootElement.GetProperty("type").GetString();
                events.Add(type);
                // The host answers after the game has run some frames, as a real host does.
                if (type == "GameStarted") { Thread.Sleep(300); writer.WriteLine("{\"type\":\"Start\",\"payload\":{\"durationSeconds\":5,\"autoStop\":true}}"); }
                if (type == "GameFinished") break;
            }
        });

        // The variable is set before Boot so the bridge connects during startup. It is cleared in
        // finally so later boots run without the bot.
        Environment.SetEnvironmentVariable("QAHIVE_PIPE", pipe);
        string dir;
        float started = float.NaN;
        try
        {
            dir = Play.Boot();
            // At most 400 frames, each with a 5 ms real sleep so the host thread can answer. The
            // first frame in which the bot is running is recorded.
            for (int i = 0; i < 400 && !PlayerLoop.QuitRequested; i++)
            {
                PlayerLoop.Frame();
                if (float.IsNaN(started) && G.BotBridge.Bot.state == BotState.running) started = Time.time;
                Thread.Sleep(5);
            }
        }
        finally { Environment.SetEnvironmentVariable("QAHIVE_PIPE", null); }

        Assert.True(host.Wait(5000));
        Assert.Equal(new[] { "GameStarted", "RunStarted", "GameFinished" }, events);
        Assert.True(PlayerLoop.QuitRequested);
        // The run must last 5 to 5.5 game seconds, leave timeScale at 10 and delete its data
        // folder.
        Assert.InRange(Time.time - started, 5f, 5.5f);
        Assert.Equal(10, Time.timeScale);
        Assert.False(Directory.Exists(dir));
        Assert.Empty(Play.Errors);
    }
}
