/*
 * Upgrade effect that adds Count to the convert-to-next-type value stored under the catman
 * entity's id. GetResultValue previews that sum without storing it, e.g. 0.2 plus 0.1 previews
 * 0.3.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.CatmanLine + "/Plus" + "FractionConvert")]
public class CatmanPlusFractionConvert : IEffect
{
    public CMSEntityPfb catmanData;
    public float Count;

    public void InvokeEffect()
    {
        G.GameState.stats.dictCatmanIdConvertToNextType[catmanData.GetId()] += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.dictCatmanIdConvertToNextType[catmanData.GetId()].FormatP0();
    public string GetResultValue() => (G.GameState.stats.dictCatmanIdConvertToNextType[catmanData.GetId()] + Count).FormatP0();

}
