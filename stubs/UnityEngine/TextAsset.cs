// Stand-in for UnityEngine's TextAsset (the Unity engine is not here): a text file loaded as an asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
