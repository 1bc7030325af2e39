/*
 * Config listing per-level cat setups, indexed by level number.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ConfigLevelsSetup : EntityComponentDefinition
{
    public List<LevelSetupData> levelsData;

    /// <summary>
    /// Sums every entry's count for that level; an index outside levelsData throws.
    /// </summary>
    public float GetAllCount(int level)
    {
        return levelsData[level].CatmansHere.Select(x => x.count).Sum();
    }
}
