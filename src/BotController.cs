/*
 * Drives an automated play run. Init speeds time up tenfold and mutes audio, then either starts
 * the bot at once when the config says so or waits for a "Start" command from the bot bridge.
 * While running, Update ticks the end timer and the state machine until the end timer finishes.
 * That switches the machine to ExitGameState, whose Enter calls StartEndCoroutine on the bridge's
 * Bot; it reports "GameFinished" and quits one frame later. Commands are handled only while this
 * component is enabled.
 */
using System;
using System.Collections;
using QAHive.Unity;
using UnityEngine;

public class BotController : MonoBehaviour
{
    public BotStateMachine FSM;
    public BotStrategy Strategy;
    public BotStatisticData StatData;
    public BotState state;
    public Timer timerToGoUpgrade;
    private Timer timerToEnd;

    public void Init()
    {
        FSM = new BotStateMachine();
        StatData = new BotStatisticData();
        Strategy = new BotStrategy();
        // An int.MaxValue duration gives the run no practical limit unless a Start command
        // replaces this timer.
        timerToEnd = new Timer(int.MaxValue);
        
        // This happens whether or not the bot starts here, so the game stays fast and silent while
        // waiting for a command.
        Time.timeScale = 10;
        G.AudioManager.SetMusicVolume(0);
        G.AudioManager.SetSoundVolume(0);

        if (CMS.GetConfig<ConfigMain>().createBot)
        {
            timerToEnd = new Timer(int.MaxValue);
            StartBot();
        }
    }

    private void StartBot()
    {
        // timerToGoUpgrade is created only when a bot starts; until then Update skips it. The run
        // goes on until timerToEnd finishes, and Update then enters ExitGameState.
        timerToGoUpgrade = new Timer(20);
        state = BotState.running;
    }

    private void HandleCommand(BotCommand cmd)
    {
        if (cmd.type == "Start")
        {
            var pl = cmd.Parse<StartCommand>();
            // The end timer is replaced only for a positive duration with autoStop set; for
            // example, durationSeconds 0 or autoStop false keeps the unlimited timer. Any Start
            // command still starts the bot.
            if (pl?.payload != null && pl.payload.durationSeconds > 0 && pl.payload.autoStop)
            {
                timerToEnd = new Timer(pl.payload.durationSeconds);
            }
            G.BotBridge.SendEvent("RunStarted");
            StartBot();
        }
    }

    public void Update()
    {
         timerToEnd.UpdateTimer();
         timerToGoUpgrade?.UpdateTimer();
         // Both timers advance every frame even before the bot starts; only the state machine
         // waits for the running state.
         if (state is BotState.running)
         {
             if (timerToEnd.IsFinished)
             { 
                // Entering ExitGameState leads to StartEndCoroutine, which sets state to end, so
                // this branch runs once; returning skips ticking the new state this frame.
                FSM.SetState(new ExitGameState());
                return;
             }
            FSM.Update();
        }
    }
    
    public void StartEndCoroutine()
    {
        state = BotState.end; 
        StartCoroutine(End());
    }

    IEnumerator End()
    {
        G.BotBridge.SendEvent("GameFinished");

        // Waits one frame after sending the event before quitting.
        yield return null;
        Application.Quit();
    }

    private void OnEnable()
    {
        G.BotBridge.CommandReceived += HandleCommand;
    }

    private void OnDisable()
    {
        G.BotBridge.CommandReceived -= HandleCommand;
    }
}

[Serializable]
public class BotStatisticData
{
    public int allTimeCarrots = 0;
} 

[Serializable]
public class BotStrategy
{
    public int clicksPerSecond = 5;
}

[Serializable]
public class StartCommand 
{ 
    public string type;
    public StartPayload payload; 
}

[Serializable]
public class StartPayload 
{ 
    public int durationSeconds;
    public bool autoStop;
}
