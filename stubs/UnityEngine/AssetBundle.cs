// Stand-in for UnityEngine's AssetBundle (the Unity engine is not here): a bundle file in the plain asset format of AssetFile.cs,
// with Unity 4's CreateFromFile / Load / LoadAsync / Unload.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        AssetFile file;

        public static AssetBundle CreateFromFile(string path)
        {
            return new AssetBundle { file = new AssetFile(path), name = System.IO.Path.GetFileName(path) };
        }

        // The same instance for the same name every time; null if the bundle has no asset of that name and type.
        public Object Load(string name, Type type)
        {
            return file.Load(name, type);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(Load(name, type));
        }

        // With unloadAllLoadedObjects the bundle's assets are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in file.Assets) DestroyImmediate(asset);
        }
    }
}
