/*
 * Serializable component definition holding the electro particle prefab that VFXCreator
 * instantiates.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigVFXHolder : EntityComponentDefinition
{
    public GameObject ElectroVFX;
}
