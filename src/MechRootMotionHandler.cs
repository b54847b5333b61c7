using UnityEngine;

/// <summary>
/// Sits beside the mech rig's Animator and hands the animator's root motion to whoever listens (the world mech moves its
/// world position by it), instead of letting the animator move the transform
/// </summary>
public class MechRootMotionHandler : MonoBehaviour
{
    public delegate void OnRootMotionRecieved(Vector2 rootMotion);
    private OnRootMotionRecieved OnRootMotionRecievedDelegate;

    public void AddOnRootMotionDelegate(OnRootMotionRecieved onRootMotionDelegate)
    {
        OnRootMotionRecievedDelegate += onRootMotionDelegate;
    }

    private void OnAnimatorMove()
    {
        if (OnRootMotionRecievedDelegate != null)
        {
            Vector3 deltaPosition = GetComponent<Animator>().deltaPosition;
            OnRootMotionRecievedDelegate(new Vector2(deltaPosition.x, deltaPosition.y));
        }
    }
}
