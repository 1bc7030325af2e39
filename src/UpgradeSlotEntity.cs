using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Предоставляет полную конфигурацию для конкретного слота апгрейда.
/// Соединяет определение слота со всеми его необходимыми данными.
/// </summary>
[Serializable]
public class UpgradeSlotEntity : EntityComponentDefinition
{
    public string keyBase;

    [SerializeReference, SubclassSelector]
    public OneUpgradeData upgradesData;

    public List<Cost> costs;

    /// <summary>
    /// One cost per level, so the levels run from 0 to costs.Count.
    /// </summary>
    public int maxLevel => costs.Count;

    /// <summary>
    /// Level is 0-based. Any value outside 0..Count-1 throws ArgumentOutOfRangeException.
    /// </summary>
    public Cost GetRealCost(int level)
    {
        return costs[level];
    }
}
