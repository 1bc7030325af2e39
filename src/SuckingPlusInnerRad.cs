/*
 * Invoking this effect adds count to suckFreePercent. GetCurrentValue and GetResultValue format
 * the value before and after that addition with FormatP0 for display.
 */
using System;
using UnityEngine;

[Serializable]
[AddTypeMenu(EffectNames.SuckingLine + "/SuckPlusInnerRad")]
public class SuckingPlusInnerRad : IEffect
{
    /// <summary>
    /// Default zero makes the effect a no-op until a value is set on the serialized instance.
    /// </summary>
    public float count = 0f;

    public void InvokeEffect()
    {
        G.GameState.stats.suckFreePercent += count;
    }

    public string GetCurrentValue()
    {
        return G.GameState.stats.suckFreePercent.FormatP0();
    }

    public string GetResultValue()
    {
        return (G.GameState.stats.suckFreePercent + count).FormatP0();
    }
}
