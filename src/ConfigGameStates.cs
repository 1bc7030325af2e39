/// <summary>
/// Config component holding an instant-buy switch and incremental functions for completion cost and
/// meta value.
/// </summary>
[System.Serializable]
public class ConfigGameStates : EntityComponentDefinition
{
    public bool instaBuy = false;
    public IncrementalFunction incrementalFunctionCostToComplete;

    public IncrementalFunction incrementalMetaValue;
}
