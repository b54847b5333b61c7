/*
 * Serializable min/max pairs that draw a random value in their range.
 */
using System;
using UnityEngine;

[Serializable]
public struct RangeIntVariable
{
    public int MinVal;
    public int MaxVal;

    public RangeIntVariable(int minVal, int maxVal)
    {
        MinVal = minVal;
        MaxVal = maxVal;
    }

    public int GenerateRandomValueInRange()
    {
        // Unity's integer Range excludes its max, so +1 makes MaxVal reachable: (1, 3) yields 1, 2
        // or 3.
        return UnityEngine.Random.Range(MinVal, MaxVal+1);
    }
}

[Serializable]
public struct RangeFloatVariable
{
    public float MinVal;
    public float MaxVal;

    public RangeFloatVariable(float minVal, float maxVal)
    {
        MinVal = minVal;
        MaxVal = maxVal;
    }

    public float GenerateRandomValueInRange()
    {
        return UnityEngine.Random.Range(MinVal, MaxVal);
    }
}
