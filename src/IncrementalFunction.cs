/*
 * Exponential curve mult * baseVal^(number + plusArg); with the defaults, Calculate(2) gives 1.5^2
 * = 2.25.
 */
using UnityEngine;

[System.Serializable]
public class IncrementalFunction
{
    public float plusArg = 0;
    public float mult = 1;
    public float baseVal = 1.5f;
    public float Calculate(int number) => mult * Mathf.Pow(baseVal, number + plusArg);
}
