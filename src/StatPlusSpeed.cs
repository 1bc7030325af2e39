/*
 * Upgrade effect that adds Count to startSpeed. The getters format the current and previewed speed
 * with FormatN1, leaving the stat unchanged.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Plus" + "Speed")]
public class StatPlusSpeed : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.startSpeed += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.startSpeed.FormatN1();
    public string GetResultValue() => (G.GameState.stats.startSpeed + Count).FormatN1();
}
