/*
 * Serializable holders: one level's name with its list of cat counts, and a config definition
 * holding a list of cat-count entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelSetupData
{
    public string name;
    public List<CatmanCount> CatmansHere;
}

[System.Serializable]
public class ConfigCatmanSoulsData : EntityComponentDefinition
{
    public List<CatmanCount> listOfCatmanCost;
    
}
