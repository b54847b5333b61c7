// Stand-in for UnityEngine's Texture, Texture2D and Sprite (the Unity engine is not here): images; only their names are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }
}
