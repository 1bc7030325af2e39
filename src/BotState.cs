/// <summary>
/// Bot lifecycle phases; notInited, being first, is the zero default.
/// </summary>
public enum BotState
{
    notInited,
    running,
    end
}
