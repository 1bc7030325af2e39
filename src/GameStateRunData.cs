/*
 * Per-run data: level, timers, current stats and kill counts by catman id, reset by SetDefault,
 * with GetAllKilledCatmanResult turning kills into souls.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStateRunData
{
    public int levelData;
    
    public float currentMaxTimer;
    public float currentTimer;
    
    public SerializableDictionary<string, int> currentKilledCatmans;
    public int hatterMoney;

    public float currentSize;
    public float currentSpeed;
    public float currentDamage;
    public float currentTickrate;
    public float currentDamageTimer;
    public void SetDefault()
    {
        levelData = 0;
        hatterMoney = 0;
        
        currentTimer = 0;
        currentKilledCatmans = new();

        currentMaxTimer = 999;
        
        currentSize = 0;
        currentSpeed = 0;
        currentDamage = 0;
        currentTickrate = 0;
        currentDamageTimer = 0;
    }

    public void AddKilledCatman(CMSEntity entity, int count)
    {
        // The first kill of an id adds an entry and later ones add to it, e.g. 2 then 3 gives 5.
        if (!currentKilledCatmans.ContainsKey(entity.id))
        {
            currentKilledCatmans.Add(entity.id, count);
            return;
        }

        currentKilledCatmans[entity.id] += count;
    }

    public int GetAllKilledCatmanResult()
    {
        int result = 0;

        foreach (var id in currentKilledCatmans.Keys)
        {
            // Ordinary kills are worth count times that id's souls in the stats; the hatter id
            // adds hatterMoney once, whatever its count. E.g. 3 kills worth 2 each plus a hatter
            // entry with hatterMoney 10 gives 16. An id missing from the soul table throws.
            if (id != G.GameState.stats.hatterPath)
            {
                result += currentKilledCatmans[id] * G.GameState.stats.dictCatmanIdToSoulCount[id];
            }
            else
            {
                result += hatterMoney;
            }
        }

        return result;
    }

    public void AddResource(ResourceType type, int value)
    {
    }
    
}
