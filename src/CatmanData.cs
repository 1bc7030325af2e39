/*
 * Authoring data for one cat kind, which FabricCatman.CreateCatman copies into a runtime
 * CatmanState. Speeds and radii are game units that Catman converts to world units through the
 * perspective.
 */
using UnityEngine;

[System.Serializable]
public class CatmanData : EntityComponentDefinition
{
    public string name;
    public int tier;
    public int hp;
    /// <summary>
    /// Hatters flee whatever this says, because the factory forces canFlee on for them.
    /// </summary>
    [Tooltip("Есть ли поведение ПОБЕГ (паника). Не у всех котов.")]
    public bool canFlee;
    [Tooltip("Может ли этот кот быть заменён на шляпника при спавне (напр. CatmanEnd — нет).")]
    public bool canBeHatter = true;
    [Header("Walking")]
    public float walkSpeed = 1f;
    /// <summary>
    /// pauseMin and pauseMax bound the random idle pause, in seconds, between wander steps.
    /// </summary>
    public float pauseMin = 1f;
    public float pauseMax = 3f;
    /// <summary>
    /// Each wander step covers a random 40–100% of this radius.
    /// </summary>
    public float wanderRadius = 2f;

    [Header("Реакция на лазер")]
    [Tooltip("Радиус А: внутри него кот при брожении уходит ТОЛЬКО в сторону ОТ лазера (полусфера 180°). 0 = выкл.")]
    public float driftRadius = 4f;
    /// <summary>
    /// Compared against the perspective-adjusted laser distance on every tick.
    /// </summary>
    [Tooltip("Радиус Б: лазер ближе этого — кот паникует и срочно бежит ОТ лазера.")]
    public float fleeRadius = 2.5f;
    [Tooltip("Скорость побега.")]
    public float fleeSpeed = 3f;
    [Tooltip("Длина одного рывка побега (как часто перевыбирает направление, огибая стены).")]
    public float fleeStep = 1.5f;
}
