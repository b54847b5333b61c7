// Stand-in for UnityEngine's ScriptableObject (the Unity engine is not here): a data object; OnEnable runs when it is made.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Construct(type);
            // Unlike Unity, no Awake comes before it.
            SendMessageTo(so, "OnEnable");
            return so;
        }

        // Made without OnEnable: the asset loader fills the fields first.
        internal static ScriptableObject Construct(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
