/*
 * Picks a number's display color and scale from a threshold table, stored as a serializable entity
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class ConfigNumberColoring : EntityComponentDefinition
{
    public List<NumberColorData> plantRewardData;

    /// <summary>
    /// With ascending steps 0, 10 and 100, n=50 stops at step 100 and returns the step-10 entry; n
    /// below every step clamps to the first entry, and n at or above all steps returns the last.
    /// </summary>
    public NumberColorData GetRewardNumberColor(float n)
    {
        for (int i = 0; i < plantRewardData.Count; i++)
        {
            if (plantRewardData[i].step > n)
            {
                return plantRewardData[Mathf.Max(i - 1, 0)];
            }
        }

        return plantRewardData[plantRewardData.Count - 1];
    }
}

[System.Serializable]

public class NumberColorData
{
    public float step;
    public Color color;
    public float scale;
}
