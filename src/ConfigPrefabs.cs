/*
 * Holds shared asset references: a font, a line renderer prefab, a generic prefab and the upgrade
 * tooltip.
 */
using UnityEngine;

[System.Serializable]
public class ConfigPrefabs : EntityComponentDefinition
{
    public TMPro.TMP_FontAsset textAsset;
    
    public GameObject lineRenderer;
    
    [Header("Prefabs")]
    public GameObject something;

    [Header("Tooltip")]
    public GameObject upgradeTooltip;
}
