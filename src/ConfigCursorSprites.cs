using UnityEngine;

/// <summary>
/// The order of the values matters only where the enum is stored as a number. Appending new values
/// keeps existing ones unchanged.
/// </summary>
public enum CursorType
{
    justPoint,
    clickIt,
    travel
}

/// <summary>
/// Texture and hotspot pairs for the two configurable cursors. The travel cursor has no entries
/// here.
/// </summary>
public class ConfigCursorSprites : EntityComponentDefinition
{
    public Texture2D justPoint;
    public Texture2D clickIt;

    public Vector2 deltaJustPoint;
    public Vector2 deltaClickIt;  
}
