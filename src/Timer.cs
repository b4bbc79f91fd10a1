/*
 * One-shot timers counted in fixed-timestep frames. The delay is converted to a floored whole
 * number of Time.fixedDeltaTime steps, each argument-free Tick takes one step, and the callback
 * fires when the count reaches zero. The time property also decreases but does not decide firing.
 * The generic variants store up to four arguments for the callback.
 */
using UnityEngine;

public class TimerBase
{
    public bool pending_kill { get; set; }

    private float time_;
    private int frame_;
    /// <summary>
    /// Set by ResetTime. Nothing shown here clears it.
    /// </summary>
    public bool has_been_reset;

    public float time { get { return time_; } }
    public int frame { get { return frame_; } }

    public TimerBase(float time)
    {
        time_ = time;
        // Example: 0.05 s with a 0.02 s step floors to 2 frames, so the timer fires on the second
        // Tick, after 0.04 s. A delay shorter than one step gives 0 frames; the constructor does
        // not fire, and the first Tick does.
        frame_ = Mathf.FloorToInt(time / Time.fixedDeltaTime);
        pending_kill = false;
    }

    public void ResetTime(float _time)
    {
        has_been_reset = true;
        time_ = _time;
        frame_ = Mathf.FloorToInt(time_ / Time.fixedDeltaTime);
        // Unlike the constructor, a reset to less than one step fires immediately. The
        // pending_kill check keeps a timer that has already fired from firing again.
        if (frame_ <= 0 && !pending_kill)
        {
            Excute();
            pending_kill = true;
        }
    }

    public void Tick()
    {
        if (pending_kill)
            return;
        time_ -= Time.fixedDeltaTime;
        frame_--;
        // Firing depends only on the frame count.
        if (frame_ > 0)
            return;
        Excute();
        pending_kill = true;
    }

    public virtual void Excute()
    {

    }
}

public class Timer : TimerBase
{
    private Callback callback_;

    public Timer(float time, Callback callback)
        : base(time)
    {
        callback_ = callback;
    }

    public override void Excute()
    {
        if (callback_ != null)
            callback_();
    }
}

public class Timer<T> : TimerBase
{
    private Callback<T> callback_;
    private T arg0_;

    public Timer(float time, Callback<T> callback, T arg0)
        : base(time)
    {
        callback_ = callback;
        arg0_ = arg0;
    }

    public override void Excute()
    {
        if (callback_ != null)
            callback_(arg0_);
    }
}

public class Timer<T, U> : TimerBase
{
    private Callback<T, U> callback_;
    private T arg0_;
    private U arg1_;

    public Timer(float time, Callback<T, U> callback, T arg0, U arg1)
        : base(time)
    {
        callback_ = callback;
        arg0_ = arg0;
        arg1_ = arg1;
    }

    public override void Excute()
    {
        if (callback_ != null)
            callback_(arg0_, arg1_);
    }
}

public class Timer<T, U, V> : TimerBase
{
    private Callback<T, U, V> callback_;
    private T arg0_;
    private U arg1_;
    private V arg2_;

    public Timer(float time, Callback<T, U, V> callback, T arg0, U arg1, V arg2)
        : base(time)
    {
        callback_ = callback;
        arg0_ = arg0;
        arg1_ = arg1;
        arg2_ = arg2;
    }

    public override void Excute()
    {
        if (callback_ != null)
            callback_(arg0_, arg1_, arg2_);
    }
}

public class Timer<T, U, V, W> : TimerBase
{
    private Callback<T, U, V, W> callback_;
    private T arg0_;
    private U arg1_;
    private V arg2_;
    private W arg3_;

    public Timer(float time, Callback<T, U, V, W> callback, T arg0, U arg1, V arg2, W arg3)
        : base(time)
    {
        callback_ = callback;
        arg0_ = arg0;
        arg1_ = arg1;
        arg2_ = arg2;
        arg3_ = arg3;
    }

    public override void Excute()
    {
        if (callback_ != null)
            callback_(arg0_, arg1_, arg2_, arg3_);
    }
}
