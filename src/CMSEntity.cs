using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One content entity: its id (the path under Resources) and its component definitions.
/// </summary>
[Serializable]
public class CMSEntity
{
    public string id;

    [SerializeReference]
    public List<EntityComponentDefinition> components = new List<EntityComponentDefinition>();

    public T Get<T>() where T : EntityComponentDefinition
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public bool Is<T>() where T : EntityComponentDefinition
    {
        return Get<T>() != null;
    }

    public bool Is<T>(out T component) where T : EntityComponentDefinition
    {
        component = Get<T>();
        return component != null;
    }

    public Sprite GetSprite()
    {
        return Get<TagSprite>()?.sprite;
    }
}

/// <summary>
/// Base of every piece of data an entity can hold.
/// </summary>
[Serializable]
public abstract class EntityComponentDefinition
{
}
