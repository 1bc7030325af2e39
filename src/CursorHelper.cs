/*
 * Extension methods mapping a cursor type to its texture and hotspot, read from the cursor sprite
 * config on each call.
 */
using UnityEngine;

public static class CursorHelper
{
    public static Texture2D GetTexture(this CursorType type)
    {
        var config = CMS.GetConfig<ConfigCursorSprites>();
        switch (type)
        {
            case CursorType.justPoint:
                return config.justPoint;
            case CursorType.clickIt:
                return config.clickIt;
        }

        // Any type without a texture case, travel included, yields null.
        return null;
    }
    
    public static Vector2 GetDelta(this CursorType type)
    {
        var config = CMS.GetConfig<ConfigCursorSprites>();
        switch (type)
        {
            case CursorType.justPoint:
                return config.deltaJustPoint;
            case CursorType.clickIt:
                return config.deltaClickIt;
            case CursorType.travel:
                // travel has a fixed hotspot of (16, 34) instead of a config value; any other
                // unlisted type gets zero.
                return new Vector2(16, 34);
        }

        return Vector2.zero;
    }
}
