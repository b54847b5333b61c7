// Stand-in for UnityEngine's Material and Shader (the Unity engine is not here): a material keeps its render queue, texture
// scale and named vector properties; a shader is only a name. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal Renderer owner; // the renderer this is the own copy of, if any

        public Material(Shader shader) { }
        internal Material(Material source)
        {
            if (source == null) return;
            name = source.name + " (Instance)";
            renderQueue = source.renderQueue;
            mainTextureScale = source.mainTextureScale;
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public int renderQueue { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public bool HasProperty(string propertyName) { return vectors.ContainsKey(propertyName); }
        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
}
