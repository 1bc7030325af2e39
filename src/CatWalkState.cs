/// <summary>
/// Three movement modes; Idle, being first, is the zero default.
/// </summary>
public enum CatWalkState
{
    Idle,
    Walk,
    Flee
}
