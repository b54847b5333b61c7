/*
 * Measures real time between UpdateTime calls, unaffected by Time.timeScale, and provides a wait
 * coroutine built on it. UpdateTime must be called once per frame for DeltaTime to mean one frame.
 */
using UnityEngine;
using System.Collections;

public class TimeScaleIndependantDeltaTime
{
    public float DeltaTime { get; private set; }
    private float previousTimeSinceStartup;
    private static readonly TimeScaleIndependantDeltaTime instance;

    static TimeScaleIndependantDeltaTime()
    {
        TimeScaleIndependantDeltaTime.instance = new TimeScaleIndependantDeltaTime();
    }

    private TimeScaleIndependantDeltaTime()
    {
        // The first DeltaTime is measured from when the instance was created.
        previousTimeSinceStartup = Time.realtimeSinceStartup;
        DeltaTime = 0.0f;
    }

    public static TimeScaleIndependantDeltaTime Instance
    {
        get
        {
            return instance;
        }
    }

    public void UpdateTime()
    {
        float currentTime = Time.realtimeSinceStartup;
        DeltaTime = currentTime - previousTimeSinceStartup;
        previousTimeSinceStartup = currentTime;
        // A negative gap is clamped to zero.
        if (DeltaTime < 0.0f)
        {
            DeltaTime = 0.0f;
        }
    }

    /// <summary>
    /// Time advances only when UpdateTime runs, and the wait can overshoot by up to one frame. A
    /// value of zero or less ends without yielding.
    /// </summary>
    public static IEnumerator TimeScaleIndependant_WaitForSeconds(float seconds)
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < seconds) 
        {
            yield return null;
            elapsedTime += Instance.DeltaTime;
        }
    }
}
