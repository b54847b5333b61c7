/*
 * On wake, instantiates the prefab at this object's pose, parents it here, then removes this
 * component.
 */
using UnityEngine;

public class SpawnPrefabAsChild : MonoBehaviour {
    public GameObject prefabToSpawn;

    void Awake() {
        var newGO = (GameObject)Instantiate(prefabToSpawn, transform.position, transform.rotation);
        newGO.transform.parent = transform;

        // Only the component is destroyed, so the parent object and the spawned child both remain.
        Destroy(this);
    }
}
