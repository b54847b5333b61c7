/*
 * Each LateUpdate, this sets the local position to a stored unshaken base plus the current shake
 * for its group, so offsets never build up. SetCameraLocalPosition moves that base.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    public ShakeManager.ShakeGroupID shakeGroup;

    Vector3 positionBeforeShake;
    Vector2 currentShakeAmount;
    void Start()
    {
        positionBeforeShake = transform.localPosition;
        currentShakeAmount = Vector2.zero;
    }

    void LateUpdate()
    {
        currentShakeAmount = ShakeManager.Instance.GetShakeForGroup(shakeGroup);

        Vector3 newLocalPos = new Vector3(positionBeforeShake.x + currentShakeAmount.x, positionBeforeShake.y + currentShakeAmount.y, positionBeforeShake.z);

        transform.localPosition = newLocalPos;
    }

    /// <summary>
    /// Both the transform and the base are updated, so the next LateUpdate adds shake on top of
    /// this position.
    /// </summary>
    public void SetCameraLocalPosition(Vector3 newLocalPos)
    {
        transform.localPosition = newLocalPos;
        positionBeforeShake = newLocalPos;
    }

    public Vector2 GetCurrentShakeOffset()
    {
        return currentShakeAmount;
    }
}
