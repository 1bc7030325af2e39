/*
 * Upgrade effect that adds an integer Count to the soul count kept for one catman id.
 * GetResultValue previews the sum without storing it, e.g. 4 plus 2 shows 6.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.CatmanLine + "/Plus" + "SoulFromKill")]
public class CatmanPlusSoulCount : IEffect
{
    public CMSEntityPfb catmanData;
    public int Count;

    public void InvokeEffect()
    {
        G.GameState.stats.dictCatmanIdToSoulCount[catmanData.GetId()] += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.dictCatmanIdToSoulCount[catmanData.GetId()].ToString();
    public string GetResultValue() => (G.GameState.stats.dictCatmanIdToSoulCount[catmanData.GetId()] + Count).ToString();
}
