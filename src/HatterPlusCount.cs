/*
 * Upgrade effect that raises hatterCountToSpawn by Count. GetResultValue shows the total the next
 * InvokeEffect would produce and leaves the stat unchanged.
 */
using System;

[Serializable, AddTypeMenu(EffectNames.HatterLine + "/Plus" + "HatterCount")]
public class HatterPlusCount : IEffect
{
    public int Count;

    public void InvokeEffect()
    {
        G.GameState.stats.hatterCountToSpawn += Count;
    }

    public string GetCurrentValue() => G.GameState.stats.hatterCountToSpawn.ToString();
    public string GetResultValue() => (G.GameState.stats.hatterCountToSpawn + Count).ToString();

}
