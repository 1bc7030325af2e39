/*
 * Serializable gameplay numbers grouped under inspector headers for hatter, ray and suction; every
 * ray and suction field defaults to 1 except suckFreePercent at 0.5.
 */
using UnityEngine;

[System.Serializable]
public class ConfigGameplay : EntityComponentDefinition
{
    [Header("HatterData")]
    public float hatterRewardMult;
    public float hatterHPMult;
    public float speedOfSucking;
    
    
    [Header("Ray")]
    public float startTimer = 1f;
    public float rayBaseDamage = 1f;
    public float rayBaseTickRate = 1f;
    public float startSpeed = 1f;
    public float startRadius = 1f;
    [Header("Sucking")]
    [Tooltip("Свободная зона (без всасывания), в долях радиуса лазера. 0.5 = внутри половины лазера кот ходит свободно.")]
    public float suckFreePercent = 0.5f;

    public float suckPeakPercent = 1f;

    public float suckReachMargin = 1f;
}
