/*
 * Base for components that act on a UnityEventListener's events. Start subscribes
 * OnImplEventTriggered and then runs OnImplStart. OnDestroy runs OnImplDestroy and then
 * unsubscribes. With no listener assigned, none of the subclass hooks run.
 */
using UnityEngine;

public abstract class UnityEventResponderBehaviourBase : MonoBehaviour
{
    public UnityEventListener EventListener;

    protected abstract void OnImplStart();
    protected abstract void OnImplEventTriggered(TorneroEventBase e);
    protected abstract void OnImplUpdate();
    protected abstract void OnImplDestroy();

    void Start()
    {
        if (EventListener != null)
        {
            EventListener.AddEventTriggeredDelegate(OnImplEventTriggered);
        
            OnImplStart();
        }
    }

    void Update()
    {
        if(EventListener != null)
        {
            OnImplUpdate();
        }
    }

    void OnDestroy()
    {
        if(EventListener != null)
        {
            OnImplDestroy();

            // Removal expects the delegate added in Start, and the listener throws if it is
            // absent.
            EventListener.RemoveEventTriggeredDelegate(OnImplEventTriggered);
        }
    }
}
