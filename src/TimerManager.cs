/*
 * Keeps two independent lists of timers, one advanced by Tick and the other by TickUnControll.
 * Each SetTimer or SetUnControllTimer overload wraps a callback and up to four arguments in a
 * Timer, adds it to its list and returns it to the caller. A timer with pending_kill set is
 * removed from its list on the next tick instead of being ticked.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : Singleton<TimerManager>
{
    List<TimerBase> timers_ = new List<TimerBase>();
    public TimerBase SetTimer(float time, Callback callback)
    {
        TimerBase timer = new Timer(time, callback);
        this.timers_.Add(timer);
        return timer;
    }
    public TimerBase SetTimer<T>(float time, Callback<T> callback, T t)
    {
        TimerBase timer = new Timer<T>(time, callback, t);
        this.timers_.Add(timer);
        return timer;
    }
    public TimerBase SetTimer<T, U>(float time, Callback<T, U> callback, T t, U u)
    {
        TimerBase timer = new Timer<T, U>(time, callback, t, u);
        this.timers_.Add(timer);
        return timer;
    }
    public TimerBase SetTimer<T, U, V>(float time, Callback<T, U, V> callback, T t, U u, V v)
    {
        TimerBase timer = new Timer<T, U, V>(time, callback, t, u, v);
        this.timers_.Add(timer);
        return timer;
    }
    public TimerBase SetTimer<T, U, V, W>(float time, Callback<T, U, V, W> callback, T t, U u, V v, W w)
    {
        TimerBase timer = new Timer<T, U, V, W>(time, callback, t, u, v, w);
        this.timers_.Add(timer);
        return timer;
    }
    /// <summary>
    /// Drops every timer on the Tick list without invoking it; the other list is untouched.
    /// </summary>
    public void ClearTimers()
    {
        this.timers_.Clear();
    }

    /// <summary>
    /// Reused on each Tick as the snapshot buffer, so no new list is allocated per call.
    /// </summary>
    List<TimerBase> tick_timers = new List<TimerBase>();
    public void Tick()
    {
        // Ticks a snapshot, so callbacks that add timers during this pass don't disturb the loop;
        // new timers are first ticked on the next call.
        tick_timers.Clear();
        tick_timers.AddRange(timers_);
        for (int i = 0; i < tick_timers.Count; i++)
        {
            // Killed timers leave the list here and are not ticked again.
            if (tick_timers[i].pending_kill)
            {
                this.timers_.Remove(tick_timers[i]);
            }
            else
            {
                tick_timers[i].Tick();
            }
        }
    }

    /// <summary>
    /// Separate list that only TickUnControll advances, so ticking one list never advances the
    /// other.
    /// </summary>
    List<TimerBase> uncontroll_timers_ = new List<TimerBase>();
    public TimerBase SetUnControllTimer(float time, Callback callback)
    {
        TimerBase timer = new Timer(time, callback);
        this.uncontroll_timers_.Add(timer);
        return timer;
    }
    public TimerBase SetUnControllTimer<T>(float time, Callback<T> callback, T t)
    {
        TimerBase timer = new Timer<T>(time, callback, t);
        this.uncontroll_timers_.Add(timer);
        return timer;
    }
    public TimerBase SetUnControllTimer<T, U>(float time, Callback<T, U> callback, T t, U u)
    {
        TimerBase timer = new Timer<T, U>(time, callback, t, u);
        this.uncontroll_timers_.Add(timer);
        return timer;
    }
    public TimerBase SetUnControllTimer<T, U, V>(float time, Callback<T, U, V> callback, T t, U u, V v)
    {
        TimerBase timer = new Timer<T, U, V>(time, callback, t, u, v);
        this.uncontroll_timers_.Add(timer);
        return timer;
    }
    public TimerBase SetUnControllTimer<T, U, V, W>(float time, Callback<T, U, V, W> callback, T t, U u, V v, W w)
    {
        TimerBase timer = new Timer<T, U, V, W>(time, callback, t, u, v, w);
        this.uncontroll_timers_.Add(timer);
        return timer;
    }
    public void ClearUnControllTimers()
    {
        this.uncontroll_timers_.Clear();
    }

    /// <summary>
    /// Reusable snapshot buffer, playing the same role as tick_timers for the second list.
    /// </summary>
    List<TimerBase> uncontroll_tick_timers = new List<TimerBase>();
    public void TickUnControll()
    {
        uncontroll_tick_timers.Clear();
        uncontroll_tick_timers.AddRange(uncontroll_timers_);
        for (int i = 0; i < uncontroll_tick_timers.Count; i++)
        {
            if (uncontroll_tick_timers[i].pending_kill)
            {
                this.uncontroll_timers_.Remove(uncontroll_tick_timers[i]);
            }
            else
            {
                uncontroll_tick_timers[i].Tick();
            }
        }
    }
}
