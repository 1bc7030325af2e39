/*
 * Holds the cursor textures and hotspot offsets that CursorHelper reads by cursor type.
 */
using UnityEngine;

public class ConfigCursorSprites : EntityComponentDefinition
{
    public Texture2D justPoint;
    public Texture2D clickIt;

    public Vector2 deltaJustPoint;
    public Vector2 deltaClickIt;  
}
