/*
 * One-shot countdown timers that call a callback with zero to four arguments stored at
 * construction. The owner passes elapsed time into Tick, so the countdown moves only by the deltas
 * it is given, whereas TimerBase reads Time.fixedDeltaTime. When the remaining time reaches zero
 * or less, Excute runs once and pending_kill is set, after which Tick does nothing.
 */
using UnityEngine;

public class NoPauseTimerBase
{
    /// <summary>
    /// Set once the timer has fired. Setting it earlier stops the timer from ever firing.
    /// </summary>
    public bool pending_kill { get; set; }

    private float time_;

    public NoPauseTimerBase(float time)
    {
        time_ = time;
        pending_kill = false;
    }

    /// <summary>
    /// Replaces only the remaining time. pending_kill is not cleared, so a timer that has already
    /// fired stays finished.
    /// </summary>
    public void ResetTime(float _time)
    {
        time_ = _time;
    }

    public void Tick(float delta_time)
    {
        if (pending_kill)
            return;
        // Example: with 1.0 s and ticks of 0.4 s, the remaining time goes 0.6, 0.2, -0.2, so the
        // callback fires on the third tick.
        time_ -= delta_time;
        if (time_ > 0)
            return;
        Excute();
        pending_kill = true;
    }

    public virtual void Excute()
    {

    }
}

public class NoPauseTimer : NoPauseTimerBase
{
    private Callback callback_;

    public NoPauseTimer(float time, Callback callback)
        : base(time)
    {
        callback_ = callback;
    }

    public override void Excute()
    {
        // A null callback still ends the timer, just without a call.
        if (callback_ != null)
            callback_();
    }
}

/// <summary>
/// The generic variants differ only in how many stored arguments are passed when the timer fires.
/// </summary>
public class NoPauseTimer<T> : NoPauseTimerBase
{
    private Callback<T> callback_;
    private T arg0_;

    public NoPauseTimer(float time, Callback<T> callback, T arg0)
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

public class NoPauseTimer<T, U> : NoPauseTimerBase
{
    private Callback<T, U> callback_;
    private T arg0_;
    private U arg1_;

    public NoPauseTimer(float time, Callback<T, U> callback, T arg0, U arg1)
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

public class NoPauseTimer<T, U, V> : NoPauseTimerBase
{
    private Callback<T, U, V> callback_;
    private T arg0_;
    private U arg1_;
    private V arg2_;

    public NoPauseTimer(float time, Callback<T, U, V> callback, T arg0, U arg1, V arg2)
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

public class NoPauseTimer<T, U, V, W> : NoPauseTimerBase
{
    private Callback<T, U, V, W> callback_;
    private T arg0_;
    private U arg1_;
    private V arg2_;
    private W arg3_;

    public NoPauseTimer(float time, Callback<T, U, V, W> callback, T arg0, U arg1, V arg2, W arg3)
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
