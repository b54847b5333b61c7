// Stand-in for UnityEngine's GameObject (the Unity engine is not here): components, activation, tags, scene lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every live scene object, in creation order (prefab assets are not in it).
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        internal bool active;   // activeInHierarchy as last announced to the components (Awake/OnEnable/OnDisable)

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { UpdateActive(); }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { owner = this, awoken = true };
            components.Add(transform);
            if (inScene) scene.Add(this);
        }

        // A prefab: in no scene, its components get no messages; Instantiate makes live copies.
        internal static GameObject CreateAsset(string name) { return new GameObject(name, false); }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = CreateComponent(type);
            if (active) c.Activate();
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

        // Searches this object and its children depth first, skipping inactive objects.
        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy) return null;
            var c = GetComponent<T>();
            for (int i = 0; c == null && i < transform.childCount; i++) c = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return c;
        }
        #endregion

        #region Activation
        public void SetActive(bool value)
        {
            activeSelf = value;
            UpdateActive();
        }

        // Announces a change of activeInHierarchy to this object and its children: Awake/OnEnable or OnDisable.
        internal void UpdateActive()
        {
            bool now = inScene && !destroyed && activeInHierarchy;
            if (now != active)
            {
                active = now;
                foreach (var c in components.ToArray())
                    if (c.owner == this && !c.destroyed && active == now)
                        if (now) c.Activate(); else if (c.awoken) c.Deactivate();
            }
            foreach (var child in transform.children.ToArray()) child.gameObject.UpdateActive();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            if (active) { active = false; foreach (var c in components.ToArray()) if (c.awoken) c.Deactivate(); }
            foreach (var c in components.ToArray()) { if (c.awoken) SendMessageTo(c, "OnDestroy"); EngineLoop.StopCoroutines(c); c.destroyed = true; }
            transform.SetParentRaw(null);
            scene.Remove(this);
            destroyed = true;
        }
        #endregion

        #region Find
        // An active object by name, or by path "a/b/c" (matched upwards from the last name; a leading "/" means from a root).
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in scene)
            {
                if (!go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (t == null || !name.StartsWith("/"))) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        #endregion
    }
}
