/*
 * On each event it instantiates PrefabToSpawn at this object's position plus SpawnOffset, with
 * SpawnRotation, and parents the new instance to this transform. With no prefab assigned, the
 * event does nothing.
 */
using UnityEngine;

public class SpawnPrefabOnEvent : UnityEventResponderBehaviourBase
{
    public GameObject PrefabToSpawn;

    Vector3 SpawnOffset = Vector3.zero;
    Quaternion SpawnRotation = Quaternion.identity;

    bool RespondToEventOnce = false;
    bool respondedToEvent;
    
    protected override void OnImplStart() {}
    protected override void OnImplEventTriggered(TorneroEventBase e) 
    {
        if(RespondToEventOnce && respondedToEvent)
        {
            return;
        }

        if(PrefabToSpawn != null)
        {
            GameObject Instance = (GameObject)Instantiate(PrefabToSpawn, transform.position + SpawnOffset, SpawnRotation);
            // Parenting makes the spawned object move with this transform and be destroyed along
            // with it.
            Instance.transform.parent = transform;
        }
    }
    protected override void OnImplUpdate() { }
    protected override void OnImplDestroy() { }
}
