/*
 * Exposes a public method that destroys the whole object carrying this component.
 */
using UnityEngine;

public class KillGameObjectAddon : MonoBehaviour {

    public void KillGameObject() {
        Destroy(gameObject);
    }
}
