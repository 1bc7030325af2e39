/// <summary>
/// Single callback taking one string, for code notified of scene loads.
/// </summary>
public interface IOnSceneLoaded
{
    void SceneLoaded(string n);
}
