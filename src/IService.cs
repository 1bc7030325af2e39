/// <summary>
/// Minimal service contract: one parameterless Init method for setup.
/// </summary>
public interface IService
{
    void Init();
}
