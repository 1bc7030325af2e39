/*
 * Serializable holder for one IEffect, whose concrete type is picked in the inspector by
 * SubclassSelector.
 */
using System;
using UnityEngine;

[Serializable]
public class OneUpgradeData
{
    [SerializeReference, SubclassSelector]
    public IEffect effect;
}
