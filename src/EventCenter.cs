/*
 * Keeps one combined delegate per event type and calls it on broadcast. AddListener and
 * RemoveListener pass through a type check first, so every listener under one event shares the
 * exact CallBack type (same arity, same type arguments). Broadcast looks the event up, casts to
 * the CallBack shape of its own arguments and invokes the chain. An event whose last listener is
 * removed leaves the table, so a later AddListener may register it with a different type. All
 * state lives in the one static table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件中心: listeners are kept per event type; a broadcast calls the listeners registered with the
/// same argument types. Listeners of other argument types under the same event are a mistake and
/// throw.
/// </summary>
public class EventCenter
{
    /// <summary>
    /// Each value is a multicast delegate of a single CallBack type. A key holds null only between
    /// OnListenerAdding and the combine that follows it, or just before OnListenerRemoved drops it.
    /// </summary>
    private static Dictionary<eEventType, Delegate> m_EventTable = new Dictionary<eEventType, Delegate>();

    /// <summary>
    /// Runs before every combine. It makes the key exist so the indexer read in AddListener cannot
    /// miss. It rejects a type mismatch before the cast there could fail.
    /// </summary>
    private static void OnListenerAdding(eEventType eventType, Delegate callBack)
    {
        if (!m_EventTable.ContainsKey(eventType))
        {
            m_EventTable.Add(eventType, null);
        }
        Delegate d = m_EventTable[eventType];
        // The comparison is exact: an event holding CallBack<int> refuses a CallBack<long> or a
        // plain CallBack. A null entry accepts any type.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("尝试为事件{0}添加不同类型的委托，当前事件所对应的委托是{1}，要添加的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
        }
    }

    private static void OnListenerRemoving(eEventType eventType, Delegate callBack)
    {
        if (m_EventTable.ContainsKey(eventType))
        {
            Delegate d = m_EventTable[eventType];
            // Removing with the wrong type throws even when that listener was never added; an
            // unknown event passes with no check.
            if (d != null && d.GetType() != callBack.GetType())
            {
                throw new Exception(string.Format("尝试为事件{0}移除不同类型的委托，当前委托类型为{1}，要移除的委托类型为{2}", eventType, d.GetType(), callBack.GetType()));
            }
        }
    }

    /// <summary>
    /// Dropping the emptied key makes GetListener return null, so a broadcast on it does nothing.
    /// It also lets the event start over with another CallBack type.
    /// </summary>
    private static void OnListenerRemoved(eEventType eventType)
    {
        if (m_EventTable.ContainsKey(eventType) && m_EventTable[eventType] == null)
        {
            m_EventTable.Remove(eventType);
        }
    }

    private static Delegate GetListener(eEventType eventType)
    {
        Delegate d;
        // An event never registered leaves d null, so the Broadcast overloads skip it without
        // throwing.
        m_EventTable.TryGetValue(eventType, out d);
        return d;
    }

    public static void AddListener(eEventType eventType, CallBack callBack)
    {
        OnListenerAdding(eventType, callBack);
        // Casting a null entry gives null, and null + callBack is callBack alone. Adding the same
        // method twice makes it run twice per broadcast.
        m_EventTable[eventType] = (CallBack)m_EventTable[eventType] + callBack;
    }

    public static void AddListener<T>(eEventType eventType, CallBack<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] + callBack;
    }

    public static void AddListener<T, X>(eEventType eventType, CallBack<T, X> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (CallBack<T, X>)m_EventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y>(eEventType eventType, CallBack<T, X, Y> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (CallBack<T, X, Y>)m_EventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y, Z>(eEventType eventType, CallBack<T, X, Y, Z> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (CallBack<T, X, Y, Z>)m_EventTable[eventType] + callBack;
    }

    public static void AddListener<T, X, Y, Z, W>(eEventType eventType, CallBack<T, X, Y, Z, W> callBack)
    {
        OnListenerAdding(eventType, callBack);
        m_EventTable[eventType] = (CallBack<T, X, Y, Z, W>)m_EventTable[eventType] + callBack;
    }

    public static void RemoveListener(eEventType eventType, CallBack callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            // Delegate subtraction removes the last occurrence of callBack. A callback not in the
            // chain leaves it unchanged; when nothing remains the result is null, which
            // OnListenerRemoved then clears.
            m_EventTable[eventType] = (CallBack)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T>(eEventType eventType, CallBack<T> callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            m_EventTable[eventType] = (CallBack<T>)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T, X>(eEventType eventType, CallBack<T, X> callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            m_EventTable[eventType] = (CallBack<T, X>)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T, X, Y>(eEventType eventType, CallBack<T, X, Y> callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            m_EventTable[eventType] = (CallBack<T, X, Y>)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T, X, Y, Z>(eEventType eventType, CallBack<T, X, Y, Z> callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            m_EventTable[eventType] = (CallBack<T, X, Y, Z>)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void RemoveListener<T, X, Y, Z, W>(eEventType eventType, CallBack<T, X, Y, Z, W> callBack)
    {
        OnListenerRemoving(eventType, callBack);
        if (m_EventTable.ContainsKey(eventType))
        {
            m_EventTable[eventType] = (CallBack<T, X, Y, Z, W>)m_EventTable[eventType] - callBack;
            OnListenerRemoved(eventType);
        }
    }

    public static void Broadcast(eEventType eventType)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            // The as cast yields null rather than throwing when the stored type differs, which the
            // next check turns into the error.
            CallBack callBack = d as CallBack;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            // Listeners run in the order they were added. If one throws, the ones after it don't
            // run. Delegates are immutable, so listeners added or removed during the call affect
            // only later broadcasts.
            callBack();
        }
    }

    /// <summary>
    /// T comes from the call site. With listeners of CallBack&lt;int&gt;, Broadcast(type, 5L)
    /// infers long, the cast fails and it throws; Broadcast&lt;int&gt;(type, 5) matches.
    /// </summary>
    public static void Broadcast<T>(eEventType eventType, T arg)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            CallBack<T> callBack = d as CallBack<T>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            callBack(arg);
        }
    }

    public static void Broadcast<T, X>(eEventType eventType, T arg1, X arg2)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            CallBack<T, X> callBack = d as CallBack<T, X>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            callBack(arg1, arg2);
        }
    }

    public static void Broadcast<T, X, Y>(eEventType eventType, T arg1, X arg2, Y arg3)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            CallBack<T, X, Y> callBack = d as CallBack<T, X, Y>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            callBack(arg1, arg2, arg3);
        }
    }

    public static void Broadcast<T, X, Y, Z>(eEventType eventType, T arg1, X arg2, Y arg3, Z arg4)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            CallBack<T, X, Y, Z> callBack = d as CallBack<T, X, Y, Z>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            callBack(arg1, arg2, arg3, arg4);
        }
    }

    /// <summary>
    /// Type arguments must match the listeners' in the same order. CallBack&lt;int, string&gt; and
    /// CallBack&lt;string, int&gt; are different types here.
    /// </summary>
    public static void Broadcast<T, X, Y, Z, W>(eEventType eventType, T arg1, X arg2, Y arg3, Z arg4, W arg5)
    {
        Delegate d = GetListener(eventType);
        if (d != null)
        {
            CallBack<T, X, Y, Z, W> callBack = d as CallBack<T, X, Y, Z, W>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}对应委托具有不同的类型", eventType));
            }
            callBack(arg1, arg2, arg3, arg4, arg5);
        }
    }
}
