// Stand-in for Unity's serialized asset files (the Unity engine is not here): reads the plain JSON asset format below,
// the one behind AssetBundle.CreateFromFile and Resources.Load.
//
// A file is one JSON object:
//   { "assets": [ { "name": "GameDataHeader", "type": "GameDataBundleHeader", "fields": { ... } }, ... ] }
// - "name": the asset's name (its .name, and the name Load looks it up by); unique in the file.
// - "type": the class name (Type.FullName: "GameSettings", "UnityEngine.GameObject"), looked up in every loaded assembly;
//   a UnityEngine type may also be named without its namespace ("GameObject", "Camera").
// - "fields": serialized field name (public, or [SerializeField]; not [NonSerialized]; declared on the type or a base) -> value:
//   - numbers, strings and bools as JSON values; an enum by its name ("Passive");
//   - a reference to a UnityEngine.Object: {"$ref": "OtherAssetName"} (an asset of the same file), or null;
//   - a [Serializable] class or struct: a JSON object of its serialized fields (Vector2/Vector3: x,y,z; Color: r,g,b,a);
//   - a List<T> or T[]: a JSON array.
//   A serialized field left out keeps its initial value; if that is null it is filled as Unity's own loading does:
//   "" for a string, an empty list or array, a new object (itself filled) for a [Serializable] class.
// - A GameObject asset (a prefab) has, instead of "fields", "components" and "children":
//   { "name": "Background_Plain", "type": "GameObject",
//     "components": [ { "type": "ParallaxBackgroundManager", "fields": { ... } } ],
//     "children": [ { "name": "Camera", "components": [ ... ], "children": [ ... ] } ] }
//   A component's "fields" may also name a public settable property (the engine's own components keep their values so).
// Reading a file makes every asset once: ScriptableObjects by ScriptableObject.Construct, prefabs by GameObject.CreateAsset;
// then all fields are set, so references point to those same instances; then each ScriptableObject gets OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal class AssetFile
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public IEnumerable<Object> Assets { get { return assets.Values; } }

        public AssetFile(string path)
        {
            var entries = ((JArray)JObject.Parse(File.ReadAllText(path))["assets"]).Cast<JObject>().ToList();
            foreach (var entry in entries)
            {
                string name = (string)entry["name"];
                var type = TypeNamed((string)entry["type"]);
                Object asset = type == typeof(GameObject) ? GameObject.CreateAsset(name) : ScriptableObject.Construct(type);
                asset.name = name;
                assets.Add(name, asset);
            }
            foreach (var entry in entries)
            {
                var asset = assets[(string)entry["name"]];
                if (asset is GameObject go) FillGameObject(go, entry);
                else SetFields(asset, (JObject)entry["fields"]);
            }
            foreach (var asset in assets.Values.OfType<ScriptableObject>()) Object.SendMessageTo(asset, "OnEnable");
        }

        public Object Load(string name, Type type)
        {
            return assets.TryGetValue(name, out var asset) && type.IsInstanceOfType(asset) ? asset : null;
        }

        static Type TypeNamed(string name)
        {
            if (types.TryGetValue(name, out var type)) return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if ((type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name)) != null) break;
            return types[name] = type ?? throw new InvalidDataException("Unknown asset type " + name);
        }

        void FillGameObject(GameObject go, JObject entry)
        {
            foreach (JObject c in (JArray)entry["components"] ?? new JArray())
            {
                var type = TypeNamed((string)c["type"]);
                SetFields(type == typeof(Transform) ? go.transform : go.AddComponent(type), (JObject)c["fields"]);
            }
            foreach (JObject child in (JArray)entry["children"] ?? new JArray())
            {
                var childGo = GameObject.CreateAsset((string)child["name"]);
                childGo.transform.parent = go.transform;
                FillGameObject(childGo, child);
            }
        }

        // Sets the given fields (or, on an engine component, properties) of obj, then fills the serialized ones still null.
        void SetFields(object obj, JObject fields)
        {
            var type = obj.GetType();
            var serialized = Object.SerializedFieldsOf(type).ToList();
            foreach (var pair in fields ?? new JObject())
            {
                var field = serialized.FirstOrDefault(f => f.Name == pair.Key);
                if (field != null)
                {
                    field.SetValue(obj, Convert(pair.Value, field.FieldType));
                    continue;
                }
                var property = type.GetProperty(pair.Key, BindingFlags.Instance | BindingFlags.Public);
                if (property == null || !property.CanWrite || !(obj is Component))
                    throw new InvalidDataException(type.Name + " has no serialized field " + pair.Key);
                property.SetValue(obj, Convert(pair.Value, property.PropertyType));
            }
            FillNulls(obj, serialized, 0);
        }

        object Convert(JToken value, Type type)
        {
            if (value.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                string name = (string)value["$ref"];
                if (!assets.TryGetValue(name, out var asset) || !type.IsInstanceOfType(asset))
                    throw new InvalidDataException("No asset " + name + " of type " + type.Name);
                return asset;
            }
            if (type.IsEnum) return value.Type == JTokenType.String ? Enum.Parse(type, (string)value) : Enum.ToObject(type, (int)value);
            if (type == typeof(string) || type.IsPrimitive) return value.ToObject(type);
            if (type.IsArray)
            {
                var items = (JArray)value;
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (JArray)value) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            var obj = New(type);
            SetFields(obj, (JObject)value);
            return obj;
        }

        static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A [Serializable] class of the game's: made with its parameterless constructor, or bare if it has none.
        static object New(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static void FillNulls(object obj, IEnumerable<FieldInfo> fields, int depth)
        {
            foreach (var field in fields)
            {
                if (field.GetValue(obj) != null) continue;
                var type = field.FieldType;
                if (type == typeof(string)) field.SetValue(obj, string.Empty);
                else if (type.IsArray) field.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0));
                else if (IsList(type)) field.SetValue(obj, Activator.CreateInstance(type));
                else if (depth < 7 && type.IsClass && type.IsSerializable && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type)
                    && type.Assembly != typeof(object).Assembly)
                {
                    var value = New(type);
                    FillNulls(value, Object.SerializedFieldsOf(type), depth + 1);
                    field.SetValue(obj, value);
                }
            }
        }
    }
}
