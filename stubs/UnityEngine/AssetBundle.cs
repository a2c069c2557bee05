// GENERATED SKELETON (UnityEngine.AssetBundleModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AssetBundle : UnityEngine.Object
    {
        public static UnityEngine.AssetBundle LoadFromFile(string path) { return default; }
        public static UnityEngine.AssetBundleCreateRequest LoadFromFileAsync(string path) { return default; }
        public virtual UnityEngine.Object LoadAsset(string name) { return default; }
        public virtual T LoadAsset<T>(string name) { return default; }
        public virtual UnityEngine.AssetBundleRequest LoadAssetAsync(string name) { return default; }
        public virtual void Unload(bool unloadAllLoadedObjects) { }
    }
}

