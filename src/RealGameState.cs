/// <summary>
/// The two top-level scenes; MainScene, being first, is the zero default.
/// </summary>
public enum RealGameState
{
    MainScene,
    MetaScene
}
