/*
 * Relays a named animation event to every subscribed handler through one multicast delegate.
 * Subscribers add and remove themselves, and the private relay skips the call when none are
 * attached.
 */
using UnityEngine;

public class MechAnimationEventHandler : MonoBehaviour
{
    public delegate void OnAnimationEventFired(string eventName);
    private OnAnimationEventFired OnAnimationEventFiredDelegate;

    public void AddOnAnimationEventFiredDelegate(OnAnimationEventFired onRootMotionDelegate)
    {
        OnAnimationEventFiredDelegate += onRootMotionDelegate;
    }

    public void RemoveOnAnimationEventFiredDelegate(OnAnimationEventFired onRootMotionDelegate)
    {
        OnAnimationEventFiredDelegate -= onRootMotionDelegate;
    }

    private void OnMechAnimationEventFired(string eventName)
    {
        if (OnAnimationEventFiredDelegate != null)
        {
            OnAnimationEventFiredDelegate(eventName);
        }
    }
}
