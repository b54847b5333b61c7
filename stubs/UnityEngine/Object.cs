// Stand-in for UnityEngine's Object (the Unity engine is not here): name, ==/bool reading destroyed objects as null,
// Instantiate (deep copy with reference remapping), Destroy (deferred to the end of the frame), Find*OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed, destroyPending, dontDestroyOnLoad;

        /// <summary>
        /// Gives the short type name, as "Cube (GameObject)", where Unity prints the full name, as
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        #region Instantiate
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CloneGameObject(go, null);
            if (original is Component c) return CloneGameObject(c.gameObject, c);
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.Construct(so.GetType());
                foreach (var f in CopiedFieldsOf(so.GetType())) f.SetValue(copy, CopyValue(f.GetValue(so), null, 0));
                copy.name = so.name + "(Clone)";
                SendMessageTo(copy, "OnEnable");
                return copy;
            }
            // Any other Object, such as a Material, is copied shallowly here, so reference fields
            // like a material's vector table stay shared with the original, while Unity's copy is
            // independent.
            var clone = (Object)original.MemberwiseClone();
            clone.destroyPending = clone.dontDestroyOnLoad = false;
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(original);
            var t = clone is GameObject g ? g.transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        // Clones the hierarchy under root; references to objects inside it are remapped to their copies.
        static Object CloneGameObject(GameObject root, Component wanted)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copyRoot = CloneTree(root, null, map);
            copyRoot.name = root.name + "(Clone)";
            copyRoot.transform.localPosition = root.transform.position;
            copyRoot.transform.localRotation = root.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    foreach (var f in CopiedFieldsOf(src.GetType())) f.SetValue(pair.Value, CopyValue(f.GetValue(src), map, 0));
            copyRoot.UpdateActive();
            return wanted == null ? copyRoot : map[wanted];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.CopyLocalPose(src.transform);
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (var c in src.components)
                if (!(c is Transform))
                {
                    var copy = go.CreateComponent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)copy).enabledSelf = b.enabledSelf;
                    map[c] = copy;
                }
            foreach (var child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

        // Fields a clone gets: the serialized ones Unity can hold, and every field of the stand-ins' own component types.
        static FieldInfo[] CopiedFieldsOf(Type t)
        {
            if (copiedFields.TryGetValue(t, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var b = t; b != null && !engineBases.Contains(b); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (b.Assembly == typeof(Object).Assembly && !typeof(ScriptableObject).IsAssignableFrom(t)
                        ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerialized(f) && CanSerialize(f.FieldType))
                        list.Add(f);
            return copiedFields[t] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        internal static IEnumerable<FieldInfo> SerializedFieldsOf(Type t)
        {
            for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        // What Unity's serializer holds: primitives, enums, strings, structs, Object references, [Serializable] classes, arrays and Lists of those.
        static bool CanSerialize(Type t)
        {
            // Unlike Unity, this accepts any struct even without [Serializable], and it lets
            // nested containers such as a List of Lists or an array of arrays through, which Unity
            // does not serialize.
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && t.Assembly != typeof(object).Assembly;
        }

        // Copies a field value the way serialization does; map (may be null) remaps references into a cloned hierarchy.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : v;
            if (v == null || v is string || v.GetType().IsValueType || depth > 10) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy.Add(CopyValue(e.Key, map, depth + 1), CopyValue(e.Value, map, depth + 1));
                return copy;
            }
            if (!CanSerialize(t)) return v;
            var obj = Activator.CreateInstance(t, true);
            foreach (var f in CopiedFieldsOf(t)) f.SetValue(obj, CopyValue(f.GetValue(v), map, depth + 1));
            return obj;
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyPending) return;
            obj.destroyPending = true;
            EngineLoop.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
        #endregion

        #region Find
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>().ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        #endregion

        #region Messages
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo MethodOf(Type t, string method)
        {
            if (methods.TryGetValue((t, method), out var m)) return m;
            for (var b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, method)] = m;
        }

        // Calls the no-argument instance method of that name, if the target has one (Unity's messages: Awake, Start, Update...).
        internal static void SendMessageTo(object target, string method)
        {
            var m = MethodOf(target.GetType(), method);
            if (m != null) EngineLoop.Invoke(m, target);
        }
        #endregion
    }
}
