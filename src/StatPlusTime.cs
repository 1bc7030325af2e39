/*
 * Upgrade effect that extends startTimer by Count. Both getters use FormatN1WithSec, so 10 plus 5
 * previews the value 15.
 */
using System;
using UnityEngine;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Plus" + "Time")]
public class StatPlusTime : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.startTimer += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.startTimer.FormatN1WithSec();
    public string GetResultValue() => (G.GameState.stats.startTimer + Count).FormatN1WithSec();
}
