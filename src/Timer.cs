/*
 * Counts game time for a callback: once started, each exec call fires it when more than delay
 * seconds have passed since the last firing, stopping after repeatCount firings if that is
 * positive.
 */
using UnityEngine;
using System;


public class Timer
{
    public float delay;
    public int currentCount;
    public int repeatCount = -1;

    private float LastTime;

    private Action<Timer> callback;
    private bool isStart = false;

    public Timer(float delaySeconds, Action<Timer> callback, int repeatCount = -1)
    {
        this.delay = delaySeconds;
        this.callback = callback;
        this.repeatCount = repeatCount;
        // The first interval runs from construction, not from Start.
        LastTime = Time.time;
    }

    public void Start()
    {
        isStart = true;
    }

    public void Stop()
    {
        isStart = false;
    }

    public void exec(float time)
    {
        if (isStart && time - LastTime > delay)
        {
            if (callback != null)
                callback(this);

            LastTime = time;
            currentCount++;

            if (repeatCount > 0 && currentCount >= repeatCount)
            {
                isStart = false;
            }
        }
    }

}
