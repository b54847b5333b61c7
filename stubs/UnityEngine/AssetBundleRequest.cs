// Stand-in for UnityEngine's AssetBundleRequest (the Unity engine is not here): the result of AssetBundle.LoadAsync, done at once.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
        }
    }
}
