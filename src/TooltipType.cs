/*
 * Lists the tooltip kinds and maps each to a prefab from ConfigPrefabs. UpgradeTooltip returns
 * upgradeTooltip, GardenTileTooltip and ArtefactTooltip return the lineRenderer prefab, and any
 * other value returns null.
 */
using UnityEngine;

public enum TooltipType
{
    GardenTileTooltip,
    UpgradeTooltip,
    ArtefactTooltip
}

public static class TooltipExtension
{
    public static GameObject GetTooltipObject(this TooltipType t)
    {
        switch (t)
        {
            case TooltipType.GardenTileTooltip:
                return CMS.GetConfig<ConfigPrefabs>().lineRenderer;
            case TooltipType.UpgradeTooltip:
                return CMS.GetConfig<ConfigPrefabs>().upgradeTooltip;
            case TooltipType.ArtefactTooltip:
                return CMS.GetConfig<ConfigPrefabs>().lineRenderer;
            default:
                return null;
        }
    }
}
