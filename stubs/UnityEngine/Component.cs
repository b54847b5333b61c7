// Stand-in for UnityEngine's Component (the Unity engine is not here): a part of a GameObject, with the lookups scripts call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Forwards lookups to the owning GameObject and sends Awake, OnEnable, OnDisable and OnDestroy
    /// by reflection; destroying a Transform does nothing here, where Unity logs an error.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public new string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }

        // Unity 4's shortcut properties: GetComponent of that type.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        internal void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            if (awoken && owner.active) Deactivate();
            if (awoken) SendMessageTo(this, "OnDestroy");
            EngineLoop.StopCoroutines(this);
            owner.components.Remove(this);
            destroyed = true;
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; SendMessageTo(this, "Awake"); }
            if (!(this is Behaviour b) || b.enabledSelf) SendMessageTo(this, "OnEnable");
        }

        internal void Deactivate()
        {
            if (!(this is Behaviour b) || b.enabledSelf) SendMessageTo(this, "OnDisable");
            EngineLoop.StopCoroutines(this);
        }
    }
}
