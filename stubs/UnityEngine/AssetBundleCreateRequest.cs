// Stand-in for UnityEngine.AssetBundleCreateRequest (AssetBundleModule): an asynchronous bundle load (the file is read at once).
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            isDone = true;
            progress = 1f;
        }

        public AssetBundle assetBundle { get; private set; }
    }
}
