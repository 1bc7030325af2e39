/// <summary>
/// Float formatters for UI display that use the current culture. N1 keeps one decimal with group
/// separators and N0 keeps none, while P0 and P1 multiply by 100 and add a percent sign, so 0.256
/// gives about 26% or 25.6%. The Sec, CPS and PerSec variants append the localized secondLow text,
/// and the last two put a slash before it.
/// </summary>
public static class TextFormattingExtension
{
    public static string FormatN1(this float count)
    {
        return count.ToString("N1");
    }
    public static string FormatN1WithSec(this float count)
    {
        return count.ToString("N1") + G.LocSystem.Get("secondLow");
    }

    public static string FormatN1WithX(this float count)
    {
        return "x" + count.ToString("N1");
    }
    public static string FormatN1WithCPS(this float count)
    {
        return count.ToString("N1") + " / " + G.LocSystem.Get("secondLow");
    }
    public static string FormatN0WithPlus(this float count)
    {
        return "+" + count.ToString("N0");
    }
    public static string FormatN1WithPlus(this float count)
    {
        return "+" + count.ToString("N1");
    }
    public static string FormatN0WithPerSec(this float count)
    {
        return count.ToString("N0") + " / " + G.LocSystem.Get("secondLow");
    }
    public static string FormatP0(this float count)
    {
        return count.ToString("P0");
    }
    public static string FormatP1(this float count)
    {
        return count.ToString("P1");
    }
}
