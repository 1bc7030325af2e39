/*
 * Float-to-text helpers built on .NET format strings. P0 and P2 multiply by 100 as percentages,
 * e.g. 0.25 gives 25 percent, and N2 gets an x prefix.
 */
using UnityEngine;

public static class TextExtensions
{
    public static string ConvertToPercentWithoutFloat(this float value)
    {
        return value.ToString("P0");
    }

    public static string ConvertToPercent(this float value)
    {
        return value.ToString("P2");
    }

    public static string ConvertToMultiplier(this float value)
    {
        return "x" + value.ToString("N2");
    }
}
