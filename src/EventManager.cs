/*
 * A type-keyed publish/subscribe hub for game events, plus the base class every event derives
 * from. AddListener wraps each typed handler in a non-generic delegate, merges that wrapper into a
 * per-type multicast delegate, and records the wrapper under the original handler so
 * RemoveListener can subtract it. FireEvent looks up the event's exact runtime type and calls each
 * wrapper, which casts back to the subscriber's type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

public abstract class TorneroEventBase
{
    public TorneroEventBase()
    {
        EventName = GetType().Name;

    }

    public string EventName { get; private set; }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0} (", GetType());
        // Reflection also runs computed getters, such as the battle-id lookups of subclasses, and
        // the property order is not guaranteed.
        foreach (PropertyInfo pInfo in GetType().GetProperties())
        {
            if (pInfo.Name == "EventName")
            {
                continue;
            }

            string val1 = pInfo.Name;
            object val2 = pInfo.GetValue(this, null);
            // Every pair ends with a comma, the last one included, so an OnTurnEndEvent reads like
            // "OnTurnEndEvent (IdOfMechEndingTurn:…,SideEndingTurn:…,)".
            sb.AppendFormat(string.Format("{0}:{1},", val1, val2));
        }
        sb.Append(")");
        return sb.ToString();
    }
}

public class EventManager
{

    /// <summary>
    /// There is one shared instance, and the private constructor keeps all listeners and firers on
    /// the same two lookups.
    /// </summary>
    private static readonly EventManager instance = new EventManager();

    private EventManager() { }
    public static EventManager Instance
    {
        get
        {
            return instance;
        }
    }

    #region Event Internal

    public delegate void TorneroEventHandler<T>(T e) where T : TorneroEventBase;
    private delegate void InternalTorneroEventHandler(TorneroEventBase e);

    private Dictionary<Type, InternalTorneroEventHandler> internalDelegateLookup = new Dictionary<Type, InternalTorneroEventHandler>();

    /// <summary>
    /// The combined delegate holds the wrapper, not the caller's handler, so removal needs this map
    /// to find what to subtract.
    /// </summary>
    private Dictionary<Delegate, InternalTorneroEventHandler> externalDelegateLookup = new Dictionary<Delegate, InternalTorneroEventHandler>();

    #endregion Event Internal

    #region Subscribe / Unsubscribe
    /// <summary>
    /// Delegate equality compares target and method, so adding the same method on the same object a
    /// second time throws.
    /// </summary>
    public void AddListener<T>(TorneroEventHandler<T> handler) where T : TorneroEventBase
    {
        if (externalDelegateLookup.ContainsKey(handler))
        {
            throw new InvalidOperationException("Already Registered the event Handler for " + handler.ToString());
        }
        // The cast holds because FireEvent only invokes this wrapper for events whose runtime type
        // is exactly T.
        InternalTorneroEventHandler internalEventHandler = (e) => handler((T)e);

        InternalTorneroEventHandler existingDelegate;
        if (internalDelegateLookup.TryGetValue(typeof(T), out existingDelegate))
        {
            internalDelegateLookup[typeof(T)]
                = existingDelegate = (InternalTorneroEventHandler)Delegate.Combine(existingDelegate, internalEventHandler);
        }
        else
        {
            internalDelegateLookup[typeof(T)] = internalEventHandler;
        }
        externalDelegateLookup[handler] = internalEventHandler;
    }

    public void RemoveListener<T>(TorneroEventHandler<T> handler) where T : TorneroEventBase
    {
        InternalTorneroEventHandler internalHandler;
        if (externalDelegateLookup.TryGetValue(handler, out internalHandler))
        {
            InternalTorneroEventHandler existingDelegate;
            if (internalDelegateLookup.TryGetValue(typeof(T), out existingDelegate))
            {
                // Removing the last wrapper yields null, so the key is dropped instead of storing
                // null.
                existingDelegate -= internalHandler;
                if (existingDelegate == null)
                {
                    internalDelegateLookup.Remove(typeof(T));
                }
                else
                {
                    internalDelegateLookup[typeof(T)] = existingDelegate;
                }
            }
            else
            {
                throw new InvalidOperationException("Unable to find handler in internal list, how did this happen???");
            }
            externalDelegateLookup.Remove(handler);

        }
        else
        {
            throw new InvalidOperationException("Trying to remove event handler that is not registered!");
        }

    }
    #endregion Subscribe/ UnSubscribe

    #region Event Firing

    /// <summary>
    /// Handlers registered for a base type are not called for subclass events. An event type with
    /// no listeners is ignored.
    /// </summary>
    public void FireEvent(TorneroEventBase e)
    {
        InternalTorneroEventHandler handler;
        if (internalDelegateLookup.TryGetValue(e.GetType(), out handler))
        {
            // The loop runs over a snapshot, so listeners added or removed during dispatch don't
            // change this call. An exception from one handler skips the rest.
            Delegate[] del = handler.GetInvocationList();
            for (int i = 0; i < del.Length; i++)
            {
                ((InternalTorneroEventHandler)del[i])(e);
            }
        }
    }
    #endregion Event Firing
}
