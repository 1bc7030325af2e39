/*
 * Upgrade effect that adds Count to startDamageTickrate; a negative Count lowers it.
 * GetResultValue previews the sum without writing it.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Plus" + "Damage" + "Tickrate")]
public class StatPlusDamageTickRate : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.startDamageTickrate += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.startDamageTickrate.FormatN1();
    public string GetResultValue() => (G.GameState.stats.startDamageTickrate + Count).FormatN1();

}
