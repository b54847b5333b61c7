// Stand-in for UnityEngine's LayerMask (the Unity engine is not here): layer names; the project's own layer ("DFGUI UI") is put at the first user layer.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "DFGUI UI" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }
}
