/*
 * Moves this object to the inspector-set StartPosition when it wakes.
 */
using UnityEngine;

public class SetPositionOnStart : MonoBehaviour {

    public Vector3 StartPosition;
    void Awake() {
        transform.position = StartPosition;
    }
}
