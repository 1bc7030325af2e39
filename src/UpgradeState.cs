/*
 * Progress for one slot: a revealed flag and a level, with MaxLevel copied from the cost count.
 * isMaxed holds once CurrentLevel reaches MaxLevel, e.g. 3 of 3.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeState
{
    public bool IsRevealed;
    public int CurrentLevel;

    /// <summary>
    /// Stays -1 until Initialize; since 0 &gt;= -1, a slot reads as maxed before then.
    /// </summary>
    public int MaxLevel = -1;

    public bool isMaxed => CurrentLevel >= MaxLevel;

    public void Initialize(UpgradeSlotEntity entity)
    {
        MaxLevel = entity.maxLevel;
    }

    public void AddLevel()
    {
        CurrentLevel += 1;

        if (isMaxed)
        {
            R.Audio.Complete.PlayAsSoundRandomPitch(0.15f);
            return;
        }

        R.Audio.MouseClicked.PlayAsSoundRandomPitch(0.15f);
    }

    public void UpdateState(bool isRev, int curLev)
    {
        IsRevealed = isRev;
        CurrentLevel = curLev;
    }
}
