// Stand-in for UnityEngine's Resources (the Unity engine is not here): assets read from the folder "Resources" under
// Application.dataPath. "Name.txt" loads as a TextAsset; "Name.json" is a file in the plain asset format of AssetFile.cs
// holding an asset of that name. The same instance for the same path every time.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset) && asset != null) return asset;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (File.Exists(file + ".txt")) asset = new TextAsset { text = File.ReadAllText(file + ".txt"), name = Path.GetFileName(path) };
            else if (File.Exists(file + ".json")) asset = new AssetFile(file + ".json").Load(Path.GetFileName(path), typeof(Object));
            else return null;
            return loaded[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // Nothing is held that the game still uses: every load is already done.
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity, nothing is unloaded: the cache keeps every asset it loaded.
            return new AsyncOperation { isDone = true };
        }
    }
}
