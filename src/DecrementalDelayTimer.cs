/*
 * Hands out integer delays that shrink by a fixed factor on each call, down to a floor.
 */
using UnityEngine;

public class DecrementalDelayTimer
{
    private int minDelay;
    private float delayMultiplier;
    private int currentDelay;

    public DecrementalDelayTimer(int initDelay, int min, float multi)
    {
        minDelay = min;
        delayMultiplier = multi;
        currentDelay = initDelay;
    }

    public int GetDelay()
    {
        var ret = currentDelay;
        // The cast truncates before the floor applies: with initDelay 100, min 30 and multi 0.5,
        // calls return 100, 50, 30, 30.
        currentDelay = Mathf.Max((int)(currentDelay * delayMultiplier), minDelay);
        return ret;
    }
}
