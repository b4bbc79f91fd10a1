/*
 * Keeps one combined delegate per EventDefine in a static table shared by every caller. Adding a
 * listener first checks that its delegate type matches what the event already holds, then combines
 * it in. Removing subtracts it and drops the entry once nothing is left. Broadcast casts the
 * stored delegate to the Callback shape of its own arguments, so a broadcast whose argument shape
 * differs from the listeners' calls nothing and raises no error.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Typed broadcast between components. A listener's signature must match the broadcast; a
/// broadcast with no listener does nothing.
/// </summary>
public class EventCenter
{
    private static Dictionary<EventDefine, Delegate> m_EventTable = new Dictionary<EventDefine, Delegate>();

    private static void OnListenerAdding(EventDefine eventType, Delegate callBack)
    {
        if (!m_EventTable.ContainsKey(eventType))
        {
            // The null placeholder lets the adders read the entry through the indexer, and
            // combining null with a callback gives just that callback.
            m_EventTable.Add(eventType, null);
        }
        Delegate d = m_EventTable[eventType];
        // For example, adding a Callback<int> to an event that holds a Callback throws here,
        // before anything is combined.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("Event {0} has listeners of type {1}, not {2}", eventType, d.GetType(), callBack.GetType()));
        }
    }

    private static void OnListenerRemoved(EventDefine eventType)
    {
        // Removing the entry once its last listener is gone lets a listener with a different
        // signature register for that event afterwards.
        if (m_EventTable.ContainsKey(eventType) && m_EventTable[eventType] == null)
        {
            m_EventTable.Remove(eventType);
        }
    }

    public static void AddListener(EventDefine eventType, Callback callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (Callback)m_EventTable[eventType] + callBack;
    }
    public static void AddListener<T>(EventDefine eventType, Callback<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (Callback<T>)m_EventTable[eventType] + callBack;
    }
    public static void AddListener<T, X>(EventDefine eventType, Callback<T, X> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (Callback<T, X>)m_EventTable[eventType] + callBack;
    }

    public static void RemoveListener(EventDefine eventType, Callback callBack)
    {
        if (!m_EventTable.ContainsKey(eventType)) return;
        // Subtracting a callback that was never added leaves the stored delegate as it was.
        m_EventTable[eventType] = (Callback)m_EventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }
    public static void RemoveListener<T>(EventDefine eventType, Callback<T> callBack)
    {
        if (!m_EventTable.ContainsKey(eventType)) return;
        m_EventTable[eventType] = (Callback<T>)m_EventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }
    public static void RemoveListener<T, X>(EventDefine eventType, Callback<T, X> callBack)
    {
        if (!m_EventTable.ContainsKey(eventType)) return;
        m_EventTable[eventType] = (Callback<T, X>)m_EventTable[eventType] - callBack;
        OnListenerRemoved(eventType);
    }

    public static void Broadcast(EventDefine eventType)
    {
        Delegate d;
        // An event nobody listens to has no entry, so TryGetValue fails and nothing runs.
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            (d as Callback)?.Invoke();
        }
    }
    public static void Broadcast<T>(EventDefine eventType, T arg)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            (d as Callback<T>)?.Invoke(arg);
        }
    }
    public static void Broadcast<T, X>(EventDefine eventType, T arg1, X arg2)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            (d as Callback<T, X>)?.Invoke(arg1, arg2);
        }
    }
}
