/*
 * Despite the Minus in its name, InvokeEffect adds Count to hatterMultHp, so only a negative Count
 * lowers it. The getters show the value before and after.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.HatterLine + "/Minus" + "HatterHPMult")]
public class MinusHatterHPMult : IEffect
{
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.hatterMultHp += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.hatterMultHp.FormatN1WithX();
    public string GetResultValue() => (G.GameState.stats.hatterMultHp + Count).FormatN1WithX();
}
