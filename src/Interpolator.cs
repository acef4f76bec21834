using UnityEngine;

/// <summary>
/// Moves a value from one number to another over a duration. Update() steps by the frame time,
/// Update(step) by the given step, which may be negative.
/// </summary>
public class Interpolator
{
    public enum EaseType
    {
        Linear
    }

    private EaseType type;
    private float from;
    private float to;
    private float duration;
    private float time;

    public static Interpolator CREATE(EaseType type, float from, float to, float duration)
    {
        Interpolator interpolator = new Interpolator();
        interpolator.type = type;
        interpolator.Init(from, to, duration);
        return interpolator;
    }

    public void Init(float from, float to, float duration)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        time = 0f;
    }

    public void Update()
    {
        Update(Time.deltaTime);
    }

    public void Update(float deltaTime)
    {
        time = Mathf.Clamp(time + deltaTime, 0f, duration);
    }

    public float Get()
    {
        if (duration <= 0f)
        {
            return to;
        }
        return from + (to - from) * time / duration;
    }

    public bool IsCompleted()
    {
        return time >= duration;
    }
}
