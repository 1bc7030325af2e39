/*
 * Holds one current bot state, calling Exit on the old one before Enter on the new, and ticks it
 * on Update; ExitGameState only starts the bot's end sequence when entered.
 */
using UnityEngine;

public class BotStateMachine
{
    private IBotState _current;

    public void SetState(IBotState next)
    {
        _current?.Exit();
        _current = next;
        Debug.Log("BOT -> " + _current.GetType().Name);
        _current.Enter();
    }

    public void Update() => _current?.Tick();
    public bool Is<T>() where T : IBotState => _current is T;
}

public class ExitGameState: IBotState
{
    public void Enter()
    {
        G.BotBridge.Bot.StartEndCoroutine();
    }

    public void Tick()
    {
    }

    public void Exit()
    {
    }
}
