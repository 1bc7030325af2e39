/*
 * A sprite an entity can hold, which CMSEntity.GetSprite reads.
 */
using System;
using UnityEngine;

[Serializable]
public class TagSprite : EntityComponentDefinition
{
    public Sprite sprite;
}
