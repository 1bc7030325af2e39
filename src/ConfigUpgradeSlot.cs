/*
 * Config component with a sprite and three colors; slot visuals read the between and complete
 * colors.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigUpgradeSlot : EntityComponentDefinition
{
    public Sprite QuestionSprite;
    public Color SimpleNormalColor;
    public Color SimpleBetweenColor;
    public Color SimpleCompleteColor;
}
