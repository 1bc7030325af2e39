/*
 * Upgrade effect that adds Count to hatterMultReward. Both getters format with FormatN1WithX, so
 * the preview compares the multiplier before and after the effect is applied.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.HatterLine + "/Plus" + "HatterMoneyMult")]
public class HatterPlusMoneyMult : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.hatterMultReward += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.hatterMultReward.FormatN1WithX();
    public string GetResultValue() => (G.GameState.stats.hatterMultReward + Count).FormatN1WithX();

}
