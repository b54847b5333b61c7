/*
 * Keeps this component's object alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    void Awake() {
        GameObject.DontDestroyOnLoad(this);
    }
}
