/// <summary>
/// Five cursor kinds; justPoint, being first, is the zero default.
/// </summary>
public enum CursorType
{
    justPoint,
    clickIt,
    travel,
    hand,
    handtaked
}
