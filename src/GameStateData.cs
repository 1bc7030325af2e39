/*
 * Holds the serializable parts of the game state: perspective math, play-time clocks, meta
 * progress and soul costs. GameStatePerspective converts config sizes in game radii into world
 * units and measures distances with the vertical squash undone. GameStateTime keeps
 * session-relative clocks; SaveData snapshots them and LoadData turns them back into offsets, so
 * totals carry across sessions. Cost reads and spends souls through the global game state, and the
 * instant-buy flag in ConfigGameStates makes purchases free.
 */
using System.Collections.Generic;
using UnityEngine;

#region Perspective
[System.Serializable]
public class GameStatePerspective
{
    [Tooltip("Вертикальное сжатие мира. 1 = честный вид сверху; 0.5 = высота вдвое короче ширины.")]
    /// <summary>Вертикальное сжатие мира. 1 = честный вид сверху; 0.5 = высота вдвое короче ширины.</summary>
    public float verticalScale;
    [Tooltip("Сколько world-юнитов в одном «игровом радиусе». Все радиусы/длины/скорости в конфигах — в игровых радиусах, а вычисления идут в world-координатах.")]
    /// <summary>Сколько world-юнитов в одном «игровом радиусе». Все радиусы/длины/скорости в конфигах — в игровых радиусах,
    /// а вычисления идут в world-координатах.</summary>
    public float gameRadiusToWorld;

    public void SetDefault()
    {
        verticalScale = 0.5f;
        gameRadiusToWorld = 0.125f;
    }

    // ---------- меры расстояния ----------
    /// <summary>Вертикальный масштаб, защищённый от нуля.</summary>
    private float ScaleSafe => Mathf.Max(0.0001f, verticalScale);

    /// <summary>Игровой радиус (или длина) → world-юниты.</summary>
    public float ToWorld(float gameUnits)
    {
        return gameUnits * gameRadiusToWorld;
    }

    /// <summary>
    /// Converts the laser size to world units, then scales it by each percent; the start radius
    /// adds the reach margin beyond the peak. With gameRadiusToWorld 0.125, size 4, free 0.5, peak
    /// 0.8 and margin 2: the laser is 0.5, free is 0.25, peak is 0.4 and start is 0.65.
    /// </summary>
    public SuckRadii CalcSuckRadii(float laserSizeGameUnits, float freePercent, float peakPercent, float reachMarginGameUnits)
    {
        float laserRadius = ToWorld(laserSizeGameUnits);
        float peak = laserRadius * peakPercent;
        return new SuckRadii(
            laserRadius * freePercent,
            peak,
            peak + ToWorld(reachMarginGameUnits)
        );
    }

    /// <summary>
    /// Same peak-plus-margin sum as the start radius of CalcSuckRadii, but left in game radii: size
    /// 4, peak 0.8 and margin 2 give 5.2, and 5.2 times 0.125 is that 0.65.
    /// </summary>
    public float SuckCircleScale(float laserSizeGameUnits, float peakPercent, float reachMarginGameUnits)
    {
        return laserSizeGameUnits * peakPercent + reachMarginGameUnits;
    }

    /// <summary>Расстояние между двумя точками с учётом сжатого вертикального масштаба.</summary>
    public float Distance(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(DistanceSqr(a, b));
    }

    /// <summary>Квадрат расстояния — для дешёвых проверок без корня.</summary>
    public float DistanceSqr(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        // Dividing the y gap by the vertical scale undoes the squash that SquashMove applies, so
        // with scale 0.5 a y gap of 1 counts as 2; z is ignored.
        float dz = (a.y - b.y) / ScaleSafe;
        return dx * dx + dz * dz;
    }

    public Vector3 SquashMove(Vector3 delta)
    {
        delta.y *= verticalScale;
        return delta;
    }
}

public readonly struct SuckRadii
{
    public readonly float Free;
    public readonly float Peak;
    public readonly float Start;

    public SuckRadii(float free, float peak, float start)
    {
        Free = free;
        Peak = peak;
        Start = start;
    }
}
#endregion

#region TimeData
[System.Serializable]
public class GameStateTime
{
    public bool firstStart;
    public float deltaWhenStarted;
    public float timeWhenStartedRun;
    public float timeFromSaveBetweenAll;
    public float timeFromSaveBetweenRun;

    public float SAVEONLY_betweenAll;
    public float SAVEONLY_betweenRun;

    public void SetDefault()
    {
        firstStart = false;
        // Negating the current clock makes deltaWhenStarted + Time.time read zero now, so the
        // session clock starts here.
        deltaWhenStarted = -Time.time;
        timeWhenStartedRun = 0;
        timeFromSaveBetweenRun = 0;
        timeFromSaveBetweenAll = 0;
    }

    public float GetTimeInGame()
    {
        // Session time plus the carried total: defaults set at Time.time 10 and read at 25 with
        // 100 carried seconds give 15 + 100 = 115.
        return deltaWhenStarted + Time.time + timeFromSaveBetweenAll;
    }

    public float GetTimeInRun()
    {
        return deltaWhenStarted + Time.time - timeWhenStartedRun + timeFromSaveBetweenRun;
    }

    public void StartNewRunTimer()
    {
        // GetTimeInRun subtracts this start point, and the carried run offset is cleared so the
        // new run counts from zero.
        timeWhenStartedRun = Time.time + deltaWhenStarted;
        timeFromSaveBetweenRun = 0;
    }

    public void SaveData()
    {
        // Call before serializing, because the SAVEONLY fields are the only timing values that
        // LoadData reads back.
        SAVEONLY_betweenAll = GetTimeInGame();
        SAVEONLY_betweenRun = GetTimeInRun();
    }

    public void LoadData()
    {
        // The clock offset restarts at this session's time, and the saved totals become the
        // offsets that the timers add to the live clock.
        deltaWhenStarted = -Time.time;
        timeWhenStartedRun = 0;
        timeFromSaveBetweenRun = SAVEONLY_betweenRun;
        timeFromSaveBetweenAll = SAVEONLY_betweenAll;
    }
}
#endregion

#region MetaData

[System.Serializable]
public class GameStateMetaData
{
    public bool isGameCompleted = false;
    public int maxLevel;
    public int currentLevel;
    public float souls;

    public List<UpgradeSlotSaveData> metaTreeData;
    public int allTimeKilledCats = 0;

    public void SetDefault()
    {
        isGameCompleted = false;
        // Last valid index into levelsData, so five configured levels give 4.
        maxLevel = CMS.GetConfig<ConfigLevelsSetup>().levelsData.Count - 1;
        currentLevel = CMS.GetConfig<ConfigMain>().DEBUG_OverrideStartLevel;
        souls = 0f;
        metaTreeData = new List<UpgradeSlotSaveData>();
        allTimeKilledCats = 0;
    }

    public float GetResource(ResourceType type)
    {
        switch(type)
        {
            case ResourceType.Soul: return G.GameState.metaData.souls;
        }
        return -1f;
    }
}

[System.Serializable]
public class Cost
{
    public int soulCost;

    public bool IsSoulCost()
    {
        return soulCost != 0;
    }
    public bool IsMeatCost()
    {
        return soulCost != 0;
    }

    public bool PayableCost()
    {
        // With instant buy on, every cost counts as payable and PayCost spends nothing.
        if (CMS.GetConfig<ConfigGameStates>().instaBuy)
            return true;
        // A balance exactly equal to the cost is enough.
        if (soulCost > G.GameState.GetResource(ResourceType.Soul))
        {
            return false;
        }
        return true;
    }

    public void PayCost()
    {
        if (CMS.GetConfig<ConfigGameStates>().instaBuy)
            return;

        // No balance check here; callers check PayableCost first, or souls can drop below zero.
        G.GameState.metaData.souls -= soulCost;
    }
}
#endregion
