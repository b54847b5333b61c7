/*
 * Lets editor-configured objects react to one event type. At Start it uses reflection to register
 * a generic HandleEvent callback for the chosen type with EventManager, and it removes that
 * callback on destroy. Incoming events are filtered against parallel key and value lists, where
 * each key names an event property and each value is the text that property must match. Events
 * that pass are forwarded to every delegate added through AddEventTriggeredDelegate, in the order
 * they were added.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/* MonoBehaviour class which allows classes to listen on events through unity editor
 * * */
public class UnityEventListener : MonoBehaviour 
{
    public delegate void EventTriggeredDelegate(TorneroEventBase e);

    // An event type that the listener will listen to
    [SerializeField]
    private SerializableSystemType EventType;

    public string EventListenerName = "New Event Listener";

    //how specific our baby shall be in regards to recieving messages ;) 
    [SerializeField]
    private List<string> ValidEventDataKeys = new List<string>();

    [SerializeField]
    private List<string> ValidEventDataValues = new List<string>();

    /// <summary>
    /// Subscribers, called by index in the order they were added.
    /// </summary>
    private List<EventTriggeredDelegate> EventTriggeredDels = new List<EventTriggeredDelegate>();
    
    /// <summary>
    /// Must be set before Start, because both registration and deregistration read the stored type.
    /// </summary>
    public System.Type ListenedToEventType
    {
        get
        {
            return EventType.SystemType;
        }
        set
        {
            EventType = new SerializableSystemType(value);
        }
    }
    
    /// <summary>
    /// Delegates compare equal when target and method match, so adding the same handler method on
    /// the same object a second time throws.
    /// </summary>
    public void AddEventTriggeredDelegate(EventTriggeredDelegate del)
    {
        if (EventTriggeredDels.Find( x => x == del) != null)
        {
            throw new System.InvalidOperationException("Trying to add Event Trigger Delegate that is already added");
        }

        EventTriggeredDels.Add(del);
    }
    
    /// <summary>
    /// A freshly created delegate with the same target and method is found and removed. A handler
    /// that was never added throws.
    /// </summary>
    public void RemoveEventTriggeredDelegate(EventTriggeredDelegate del)
    {
        if (EventTriggeredDels.Find(x => x == del) == null)
        {
            throw new System.InvalidOperationException("Trying to remove Event Trigger Delegate that is already removed");
        }

        EventTriggeredDels.Remove(del);
    }

    /// <summary>
    /// Returns the value paired with the first matching key. On a miss, value is string.Empty and
    /// the result is false.
    /// </summary>
    public bool GetIfValidDataKeyValueExists(string key, out string value)
    {
        int Index = ValidEventDataKeys.FindIndex(x => x == key);
        if (Index != -1)
        {
            value = ValidEventDataValues[Index];
            return true;
        }
        value = string.Empty;
        return false;
    }

    /// <summary>
    /// Returns the stored list itself, so any changes a caller makes alter the filter.
    /// </summary>
    public List<string> getKeys()
    {
        return ValidEventDataKeys;
    }

    public List<string> getValues()
    {
        return ValidEventDataValues;
    }

    void Start()
    {
        RegisterWithEventManager();
    }

    void OnDestroy()
    {
        // Deregistration is skipped when no EventManager instance exists.
        if(EventManager.Instance != null)
        {
            DeregisterwithEventManager();
        }
    }

    /// <summary>
    /// With no keys, every event passes. Otherwise, each public property of the event's runtime
    /// type whose name is a key must match its paired value. Keys that name no property are
    /// ignored, and the first failing property rejects the event.
    /// </summary>
    private bool IsEventValid(TorneroEventBase e)
    {
        if (ValidEventDataKeys.Count == 0)
        {
            return true;
        }

        System.Reflection.PropertyInfo[] EventTypeProps = e.GetType().GetProperties();

        for (int i = 0; i < EventTypeProps.Length; ++i)
        {
            int ValidDataIndex = ValidEventDataKeys.FindIndex(x => x == EventTypeProps[i].Name);

            if (ValidDataIndex != -1)
            {
                bool Valid = false;
                string Value = ValidEventDataValues[ValidDataIndex];
                object ValueInEventData = EventTypeProps[i].GetValue(e, null);

                // Enums, strings and numeric types are compared by their ToString text. For
                // example, an int property holding 5 passes only when the configured text is "5".
                if (EventTypeProps[i].PropertyType.IsEnum)
                {
                    Valid = Value == ValueInEventData.ToString() ? true : false;
                }
                else if (EventTypeProps[i].PropertyType == typeof(string) || TypeUtils.IsNumericType(EventTypeProps[i].PropertyType))
                {
                    Valid = Value == ValueInEventData.ToString() ? true : false;
                }
                else if(EventTypeProps[i].PropertyType == typeof(bool))
                {
                    bool BoolInEvent = (bool)ValueInEventData;
                    // The configured text must be exactly "True" or "False", the casing
                    // bool.ToString produces, so "true" never matches.
                    Valid = BoolInEvent && Value == "True" || !BoolInEvent && Value == "False" ? true : false;
                }
                else
                {
                    // Properties of any other type pass without comparison.
                    Valid = true;
                }

                if (!Valid)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Closes the generic EventManager.AddListener over the configured type. It then builds a
    /// delegate of that method's callback parameter type, bound to this object's
    /// HandleEvent&lt;T&gt;, and invokes AddListener on EventManager.Instance. AddListener must
    /// take exactly one parameter, or Single throws.
    /// </summary>
    private void RegisterWithEventManager()
    {
        System.Reflection.MethodInfo AddEventListenerBaseMethodInfo = typeof(EventManager).GetMethod("AddListener");
        System.Reflection.MethodInfo AddEventListenerTypedMethodInfo = AddEventListenerBaseMethodInfo.MakeGenericMethod(EventType.SystemType);
        System.Reflection.ParameterInfo CallbackParamInfo = AddEventListenerTypedMethodInfo.GetParameters().Single();

        System.Reflection.MethodInfo HandleEventBaseMethodInfo = typeof(UnityEventListener).GetMethod("HandleEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        System.Reflection.MethodInfo HandleEventTypedMethodInfo = HandleEventBaseMethodInfo.MakeGenericMethod(EventType.SystemType);

        System.Delegate CallbackDelegate = System.Delegate.CreateDelegate(CallbackParamInfo.ParameterType, this, HandleEventTypedMethodInfo);

        AddEventListenerTypedMethodInfo.Invoke(EventManager.Instance,new object[]{ CallbackDelegate });
    }

    /// <summary>
    /// Builds a new delegate the same way as registration, with the same target and method as the
    /// one registered, and passes it to RemoveListener.
    /// </summary>
    private void DeregisterwithEventManager()
    {
        System.Reflection.MethodInfo RemoveEventListenerBaseMethodInfo = typeof(EventManager).GetMethod("RemoveListener");
        System.Reflection.MethodInfo RemoveEventListenerTypedMethodInfo = RemoveEventListenerBaseMethodInfo.MakeGenericMethod(EventType.SystemType);
        System.Reflection.ParameterInfo CallbackParamInfo = RemoveEventListenerTypedMethodInfo.GetParameters().Single();

        System.Reflection.MethodInfo HandleEventBaseMethodInfo = typeof(UnityEventListener).GetMethod("HandleEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        System.Reflection.MethodInfo HandleEventTypedMethodInfo = HandleEventBaseMethodInfo.MakeGenericMethod(EventType.SystemType);

        System.Delegate CallbackDelegate = System.Delegate.CreateDelegate(CallbackParamInfo.ParameterType, this, HandleEventTypedMethodInfo);

        RemoveEventListenerTypedMethodInfo.Invoke(EventManager.Instance, new object[] { CallbackDelegate });
    }

    /// <summary>
    /// Reached through the reflected delegate. Only events that pass the key filter reach the
    /// subscribers.
    /// </summary>
    private void HandleEvent<TorneroEventType>(TorneroEventType e) where TorneroEventType : TorneroEventBase
    {
        if(IsEventValid(e))
        {
            for(int i = 0; i < EventTriggeredDels.Count; ++i)
            {
                EventTriggeredDels[i](e);
            }
        }
    }
}
