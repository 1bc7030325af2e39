/// <summary>
/// Resource kinds; Soul is the sole member and so the default.
/// </summary>
public enum ResourceType
{
    Soul
}
