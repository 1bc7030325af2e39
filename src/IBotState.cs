/// <summary>
/// Contract for a state with entry, per-tick and exit hooks.
/// </summary>
public interface IBotState
{
    void Enter();
    void Tick();
    void Exit();
}
