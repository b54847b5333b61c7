/*
 * Parks pooled GameObjects under a per-pool holder object, which sits under one holder shared by
 * every pool of this class. The overridden hooks activate an instance and detach it when it is
 * handed out. When it comes back, they deactivate it, re-parent it under the holder and reset its
 * local position and rotation.
 */
using System;
using UnityEngine;

public class GameObjectPool : UnityObjectPool<GameObject> {
  private static GameObject MasterPoolParentObject {get;set;}

  private GameObject InactivePoolParentObject {get;set;}

  protected override void OnPoolInit(int initialCount) {
    this.InactivePoolParentObject = new GameObject(PoolName + " - Free Instances");

    if (MasterPoolParentObject == null) {
      MasterPoolParentObject = new GameObject("GameObject Pools");
    }
    this.InactivePoolParentObject.transform.parent = MasterPoolParentObject.transform;
  }

  protected override void OnPoolDestroyed() {
    if (this.InactivePoolParentObject != null) {
      UnityEngine.Object.Destroy(this.InactivePoolParentObject);
    }
  }

	protected override void OnNewInstanceCreated(GameObject instance) {
    // The number is the count of active plus free instances when this hook runs; for example, 2
    // active and 1 free gives "(Instance 3)".
    instance.name = this.BaseObject.name + "(Instance " + (this.InstanceActivePool.Count + this.InstanceFreePool.Count) + ")";
  }
	protected override void OnNewInstanceAllocatedFromPool(GameObject instance) {
    instance.SetActive(true);
    instance.transform.parent = null;
  }
	protected override void OnNewInstanceReturnedToPool(GameObject instance) {
    instance.SetActive(false);
    instance.transform.parent = this.InactivePoolParentObject.transform;
    instance.transform.localPosition = Vector3.zero;
    instance.transform.localRotation = Quaternion.identity;
  }

  public override void Update() {
    // Do nothing
  }
}
