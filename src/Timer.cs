/*
 * Counts elapsed seconds using Time.deltaTime each time one of its Update methods is called, and
 * reports progress as a 0..1 fraction of Duration. Every Update variant advances once per call, so
 * calling two of them in one frame counts that frame twice; with Enabled false, time stays frozen.
 */
using UnityEngine;

public class Timer
{
    public bool Enabled = true;
    public bool HasElapsed { get { return CurrentTime >= Duration; } }
    public float Duration;
    public float CurrentTime;
    public float Alpha
    {
        get
        {
            // Example: Duration 1.25 with 0.5 s elapsed gives 0.4; past Duration it stays 1.
            return Mathf.Clamp(CurrentTime / Duration, 0f, 1f);
        }
    }

    public Timer(float duration, bool enabled)
    {
        this.Duration = duration;
        this.Enabled = enabled;
    }

    public Timer(float duration)
    {
        this.Duration = duration;
    }

    public void Update()
    {
        if (Enabled)
        {
            CurrentTime += Time.deltaTime;
        }
    }

    public float UpdateAndGetAlpha()
    {
        if (Enabled)
        {
            CurrentTime += Time.deltaTime;
        }
        return Alpha;
    }

    public bool UpdateAndCheckIfElapsed()
    {
        if (Enabled)
        {
            CurrentTime += Time.deltaTime;
        }
        return HasElapsed;
    }

    public float UpdateAndGetCurrentTime()
    {
        if (Enabled)
        {
            CurrentTime += Time.deltaTime;
        }
        return CurrentTime;
    }

    /// <summary>
    /// Leaves Duration and Enabled unchanged.
    /// </summary>
    public void Reset()
    {
        CurrentTime = 0f;
    }

    public void Reset(float duration)
    {
        this.Duration = duration;
        CurrentTime = 0f;
    }
}
