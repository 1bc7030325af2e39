/*
 * Invoking this effect adds count to suckReachMargin. The two preview methods format the value
 * before and after adding count with FormatN1WithPlus.
 */
using System;
using UnityEngine;

[Serializable]
[AddTypeMenu(EffectNames.SuckingLine + "/SuckPlusRad")]
public class SuckingPlusRad : IEffect
{
    public float count = 0f;

    public void InvokeEffect()
    {
        G.GameState.stats.suckReachMargin += count;
    }

    public string GetCurrentValue()
    {
        return G.GameState.stats.suckReachMargin.FormatN1WithPlus();
    }

    public string GetResultValue()
    {
        // Computes the preview only; the stat itself changes only when InvokeEffect runs.
        return (G.GameState.stats.suckReachMargin + count).FormatN1WithPlus();
    }
}
