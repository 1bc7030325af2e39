/*
 * Upgrade effect that adds Count to the catType entry of dictCatmanMinusSpeed, so the stored
 * amount grows with a positive Count. For example, 1 plus 2 gives 3.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.BaseStat + "/Minus" + "Speed")]
public class MinusCatmanSpeed : IEffect
{
    public CMSEntityPfb catType;
    public int Count;

    public void InvokeEffect()
    {
        G.GameState.stats.dictCatmanMinusSpeed[catType.GetId()] += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.dictCatmanMinusSpeed[catType.GetId()].ToString();
    public string GetResultValue() => (G.GameState.stats.dictCatmanMinusSpeed[catType.GetId()] + Count).ToString();
}
