/*
 * Keyed publish-subscribe hub where listeners are stored as plain delegates per string key, and
 * every callback receives the key as its first argument. Adding takes effect at once, but removal
 * is only queued and applied in the next Update, so dispatch loops never see their list shrink
 * underneath them. Dispatch takes the list for the key and calls each entry whose delegate type
 * matches the dispatched argument types. Removals happen only if the owner drives Update.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventManager : BaseManager<EventManager>
{
    #region PrivateParameter
    /// <summary>
    /// Live listeners per key; a key is dropped from here once its list empties during Update.
    /// </summary>
    private readonly Dictionary<string, List<Delegate>> m_EventListeners = new Dictionary<string, List<Delegate>>();
    /// <summary>
    /// Removals queued per key until the next Update; an entry may repeat here, and each repeat
    /// removes one more occurrence.
    /// </summary>
    private readonly Dictionary<string, List<Delegate>> m_WaitToRemoveListeners = new Dictionary<string, List<Delegate>>();
    #endregion

    #region PrivateMethod
    private void AddEventListener(string key, Delegate callback)
    {
        // Null or empty keys are silently ignored on add.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        bool cancelled = false;
        if(m_WaitToRemoveListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            // Adding a callback that is queued for removal cancels one queued removal instead;
            // delegates compare by target and method, so a fresh method-group conversion matches
            // the queued one.
            cancelled = callbacks.Remove(callback);
        }
        if(m_EventListeners.TryGetValue(key, out callbacks))
        {
            // Duplicates are allowed; a callback added twice is called twice per dispatch. One whose
            // removal was just cancelled is still in the list, so it is not added again.
            if (!cancelled || !callbacks.Contains(callback))
            {
                callbacks.Add(callback);
            }
        }
        else
        {
            m_EventListeners.Add(key, new List<Delegate> { callback });
        }
    }

    private void RemoveEventListener(string key, Delegate callback)
    {
        // Nothing is removed here, so a listener removed during dispatch still runs in any
        // dispatch before the next Update.
        if (m_WaitToRemoveListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            callbacks.Add(callback);
        }
        else
        {
            m_WaitToRemoveListeners.Add(key, new List<Delegate> { callback });
        }
    }
    #endregion

    #region PublicMethod
    /// <summary>
    /// The public overloads only fix the callback shape; all shapes share one list per key, so
    /// mixing shapes on a key makes dispatch log the mismatched ones.
    /// </summary>
    public void AddEventListener(string key, Action<string> callBack)
    {
        AddEventListener(key, (Delegate)callBack);
    }

    public void AddEventListener<T1>(string key, Action<string, T1> callBack)
    {
        AddEventListener(key, (Delegate)callBack);
    }
    public void AddEventListener<T1, T2>(string key, Action<string, T1, T2> callBack)
    {
        AddEventListener(key, (Delegate)callBack);
    }
    public void AddEventListener<T1, T2, T3>(string key, Action<string, T1, T2, T3> callBack)
    {
        AddEventListener(key, (Delegate)callBack);
    }
    public void AddEventListener<T1, T2, T3, T4>(string key, Action<string, T1, T2, T3, T4> callBack)
    {
        AddEventListener(key, (Delegate)callBack);
    }

    public void RemoveListener(string key, Action callBack)
    { 
        RemoveEventListener(key, callBack);
    }

    public void RemoveListener(string key, Action<string> callBack)
    {
        RemoveEventListener(key, callBack);
    }

    public void RemoveListener<T1>(string key, Action<string, T1> callBack)
    {
        RemoveEventListener(key, callBack);
    }

    public void RemoveListener<T1, T2>(string key, Action<string, T1, T2> callBack)
    {
        RemoveEventListener(key, callBack);
    }

    public void RemoveListener<T1, T2, T3>(string key, Action<string, T1, T2, T3> callBack)
    {
        RemoveEventListener(key, callBack);
    }

    public void RemoveListener<T1, T2, T3, T4>(string key, Action<string, T1, T2, T3, T4> callBack)
    {
        RemoveEventListener(key, callBack);
    }

    public void DispatchEvent(string key)
    {
        if (m_EventListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            // Walking from the end means listeners added during this dispatch land past the
            // current index and are not called until the next dispatch. A listener whose delegate
            // type does not match is logged and skipped, while the rest still run.
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                var callback = callbacks[i];
                if (callback is Action<string> d)
                {
                    d(key);
                }
                else
                {
                    Debug.LogError(string.Format("Listener Method{0} Not Match Event:{1} ", callback.GetMethodInfo(), key));
                }
            }
        }
    }

    public void DispatchEvent<T1>(string key, T1 arg1)
    {
        if (m_EventListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            for (int i = callbacks.Count - 1; i >= 0 ; i--)
            {
                var callback = callbacks[i];
                if (callback is Action<string, T1> d)
                {
                    d(key, arg1);
                }
                else
                {
                    Debug.LogError(string.Format("Listener Method{0} Not Match Event:{1} ", callback.GetMethodInfo(), key));
                }
            }
        }
    }
    public void DispatchEvent<T1, T2>(string key, T1 arg1, T2 arg2)
    {
        if (m_EventListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                var callback = callbacks[i];
                if (callback is Action<string, T1, T2> d)
                {
                    d(key, arg1, arg2);
                }
                else
                {
                    Debug.LogError(string.Format("Listener Method{0} Not Match Event:{1} ", callback.GetMethodInfo(), key));
                }
            }
        }
    }
    public void DispatchEvent<T1, T2, T3>(string key, T1 arg1, T2 arg2, T3 arg3)
    {
        if (m_EventListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                var callback = callbacks[i];
                if (callback is Action<string, T1, T2, T3> d)
                {
                    d(key, arg1, arg2, arg3);
                }
                else
                {
                    Debug.LogError(string.Format("Listener Method{0} Not Match Event:{1} ", callback.GetMethodInfo(), key));
                }
            }
        }
    }
    public void DispatchEvent<T1, T2, T3, T4>(string key, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        if (m_EventListeners.TryGetValue(key, out List<Delegate> callbacks))
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                var callback = callbacks[i];
                if (callback is Action<string, T1, T2, T3, T4> d)
                {
                    d(key, arg1, arg2, arg3, arg4);
                }
                else
                {
                    Debug.LogError(string.Format("Listener Method{0} Not Match Event:{1} ", callback.GetMethodInfo(), key));
                }
            }
        }
    }
    #endregion

    #region Base
    public override void Update()
    {
        if (m_WaitToRemoveListeners.Count > 0)
        {
            // Each queued entry removes the first equal delegate; queued removals for keys with no
            // listeners are simply discarded by the Clear below.
            foreach (var waitToRemove in m_WaitToRemoveListeners)
            {
                if (m_EventListeners.TryGetValue(waitToRemove.Key, out List<Delegate> callbacks))
                {
                    for (int i = 0; i < waitToRemove.Value.Count; i++)
                    {
                        callbacks.Remove(waitToRemove.Value[i]);
                    }
                    // Emptied keys are dropped so the dictionary keeps no empty lists, and a later
                    // add recreates the entry.
                    if (callbacks.Count == 0)
                    {
                        m_EventListeners.Remove(waitToRemove.Key);
                    }
                }
            }
            m_WaitToRemoveListeners.Clear();
        }
    }

    public override void Release()
    {
        // Clears both tables, so queued removals are discarded along with every listener, then
        // logs through the base.
        m_EventListeners.Clear();
        m_WaitToRemoveListeners.Clear();
        base.Release();
    }
    #endregion
}
