/// <summary>
/// An effect that can be invoked and report its current and resulting values as strings.
/// </summary>
public interface IEffect
{
    void InvokeEffect();
    string GetCurrentValue();
    string GetResultValue();
}
