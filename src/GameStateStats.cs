/*
 * Starting stats for runs and per-catman tables, all rebuilt from config by SetDefault. Each
 * catman in the souls config gets its soul value plus zeroed conversion and speed entries. Timer,
 * radius, damage, speed and hatter multipliers are read from the gameplay config.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStateStats
{
    public SerializableDictionary<string, int> dictCatmanIdToSoulCount;
    public SerializableDictionary<string, float> dictCatmanIdConvertToNextType;
    public SerializableDictionary<string, int> dictCatmanMinusSpeed;

    public float startTimer;
    public float startRadius;
    public float startDamage;
    public float startSpeed;
    public float startDamageTickrate;
    
    public string hatterPath;
    public int hatterCountToSpawn;
    public float hatterMultHp;
    public float hatterMultReward;

    public float suckFreePercent;
    public float suckPeakPercent;    
    public float suckReachMargin;    
    public float suckForce;
    
    public void SetDefault()
    {
        dictCatmanIdToSoulCount = new();
        dictCatmanIdConvertToNextType = new();
        dictCatmanMinusSpeed = new();
        
        foreach (var kv in CMS.GetConfig<ConfigCatmanSoulsData>().listOfCatmanCost)
        {
            Debug.Log(kv.GetEntity().id);
            // Each listed id gets an entry in all three tables, so a lookup by any of them
            // succeeds in each.
            dictCatmanIdToSoulCount.Add(kv.GetEntity().id, kv.count);
            dictCatmanIdConvertToNextType.Add(kv.GetEntity().id, 0);
            dictCatmanMinusSpeed.Add(kv.GetEntity().id, 0);
        }

        // GameStateRunData compares kill ids with this path to pay hatterMoney instead of per-kill
        // souls.
        hatterPath = "CMS/Catmans/Special/CatmanStylish";
        
        startTimer = CMS.GetConfig<ConfigGameplay>().startTimer;
        startRadius = CMS.GetConfig<ConfigGameplay>().startRadius;
        // Damage and tick rate come from the ray base values in the config.
        startDamage = CMS.GetConfig<ConfigGameplay>().rayBaseDamage;
        startSpeed = CMS.GetConfig<ConfigGameplay>().startSpeed;
        startDamageTickrate = CMS.GetConfig<ConfigGameplay>().rayBaseTickRate;
        
        // hatterCountToSpawn and suckForce start at zero rather than from config.
        hatterCountToSpawn = 0;
        hatterMultHp = CMS.GetConfig<ConfigGameplay>().hatterHPMult;
        hatterMultReward = CMS.GetConfig<ConfigGameplay>().hatterRewardMult;

        suckFreePercent = CMS.GetConfig<ConfigGameplay>().suckFreePercent;
        suckPeakPercent = CMS.GetConfig<ConfigGameplay>().suckPeakPercent;
        suckReachMargin = CMS.GetConfig<ConfigGameplay>().suckReachMargin;
        suckForce = 0;
    }
}
