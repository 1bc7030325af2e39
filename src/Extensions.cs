/*
 * Rolls a float as a chance: true when Unity's random value in [0, 1] is at most it.
 */
using System;
using UnityEngine;

public static class Extensions
{
    
    public static bool RollFloatToCheck(this float t) => UnityEngine.Random.value <= t;
}
