/*
 * Upgrade effect that adds Count to startRadius. The getters format the current and previewed
 * radius with FormatN1, leaving the stat unchanged.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Plus" + "Radius")]
public class StatPlusRadius : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.startRadius += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.startRadius.FormatN1();
    public string GetResultValue() => (G.GameState.stats.startRadius + Count).FormatN1();
}
