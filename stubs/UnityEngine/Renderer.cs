// Stand-in for UnityEngine's Renderer, SpriteRenderer, MeshRenderer and MeshFilter (the Unity engine is not here):
// they keep what is set on them and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        // The first read makes this renderer its own copy of the shared material (a clone of the renderer makes another).
        public Material material
        {
            // Only a getter here; Unity's Renderer.material can also be set.
            get
            {
                if (sharedMaterial == null || !ReferenceEquals(sharedMaterial.owner, this))
                    sharedMaterial = new Material(sharedMaterial) { owner = this };
                return sharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
