/*
 * Upgrade effect that adds Count to startDamage. Both getters use FormatN1, so 1.5 plus 0.5
 * previews the value 2.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Plus" + "Damage")]
public class StatPlusDamage : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.startDamage += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.startDamage.FormatN1();
    public string GetResultValue() => (G.GameState.stats.startDamage + Count).FormatN1();
}
