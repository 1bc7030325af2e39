/*
 * Invoking this effect adds count to suckForce. The preview strings show the force before and
 * after, formatted N0, so 2.6 displays as 3.
 */
using System;
using UnityEngine;

[Serializable]
[AddTypeMenu(EffectNames.SuckingLine + "/SuckPlusForce")]
public class SuckingPlusForce : IEffect
{
    public float count = 0f;

    public void InvokeEffect()
    {
        G.GameState.stats.suckForce += count;
    }

    public string GetCurrentValue()
    {
        return G.GameState.stats.suckForce.ToString("N0");
    }

    public string GetResultValue()
    {
        // Previews the total by adding count without changing the state; only InvokeEffect applies
        // it.
        return (G.GameState.stats.suckForce + count).ToString("N0");
    }
}
