using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registry of every content entity under Resources/CMS, keyed by its path there. Init loads them once.
/// </summary>
public static class CMS
{
    private static Dictionary<string, CMSEntity> _entities;

    public static void Init()
    {
        if (_entities != null) return;

        _entities = new Dictionary<string, CMSEntity>();
        foreach (var pfb in Resources.LoadAll<CMSEntityPfb>("CMS"))
        {
            _entities[pfb.GetId()] = new CMSEntity { id = pfb.GetId(), components = pfb.Components };
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public static T Get<T>(string id) where T : CMSEntity
    {
        return _entities.TryGetValue(id, out var entity) ? entity as T : null;
    }

    public static List<T> GetAll<T>() where T : CMSEntity
    {
        return _entities.Values.OfType<T>().ToList();
    }

    /// <summary>
    /// The component of type T on the first entity that holds one.
    /// </summary>
    public static T GetConfig<T>() where T : EntityComponentDefinition
    {
        return _entities.Values.Select(e => e.Get<T>()).FirstOrDefault(c => c != null);
    }
}
