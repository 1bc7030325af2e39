/*
 * Pairs a cat entity with a spawn count. GetEntity returns the runtime-assigned catmanDataEntity
 * when its id is non-empty, and otherwise converts the serialized prefab reference.
 */
using UnityEngine;

[System.Serializable]
public class CatmanCount
{
    [SerializeField] CMSEntityPfb catmanData;

    [HideInInspector] public CMSEntity catmanDataEntity;
    

    public int count;

    public CMSEntity GetEntity()
    {
        if (catmanDataEntity.id != "")
        {
            return catmanDataEntity;
        }
        return catmanData.AsEntity();
    }
}
