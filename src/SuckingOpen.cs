/*
 * Invoking this effect adds the configured sucking speed from ConfigGameplay to suckForce, which
 * turns sucking on.
 */
using System;
using UnityEngine;

[Serializable]
[AddTypeMenu(EffectNames.SuckingLine + "/OpenSucking")]
public class SuckingOpen : IEffect
{
    public void InvokeEffect()
    {
        G.GameState.stats.suckForce += CMS.GetConfig<ConfigGameplay>().speedOfSucking;
    }

    public string GetCurrentValue()
    {
        // Reports 0 when suckForce is exactly zero and 1 otherwise, so the display compares on or
        // off against the result value of 1.
        return (G.GameState.stats.suckForce == 0 ?  0 : 1).ToString();
    }

    public string GetResultValue()
    {
        return 1.ToString();
    }
}
