/*
 * Tracks the story beat reached and whether it has played; NextState advances one step and marks
 * it unplayed, stopping at BossDefeated.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStateLore
{
    public LoreState State;
    public bool isStatePlayed;
    
    public void SetDefault()
    {
        State = CMS.GetConfig<ConfigMain>().DEBUG_loreStartState;
        isStatePlayed = false;
    }

    public void NextState()
    {
        if (State == LoreState.BossDefeated) return;

        State += 1;
        isStatePlayed = false;
    }
}
