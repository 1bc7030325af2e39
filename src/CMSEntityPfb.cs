using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset form of an entity under Resources/CMS; idCMS is its path there.
/// </summary>
public class CMSEntityPfb : MonoBehaviour
{
    public string idCMS;

    [SerializeReference]
    public List<EntityComponentDefinition> Components = new List<EntityComponentDefinition>();

    public string GetId()
    {
        return idCMS;
    }

    public CMSEntity AsEntity()
    {
        return CMS.Get<CMSEntity>(idCMS);
    }
}
