// Stand-in for UnityEngine.AssetBundleRequest (AssetBundleModule): an asynchronous asset load (done at once).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
            progress = 1f;
        }

        public Object asset { get; private set; }
    }
}
