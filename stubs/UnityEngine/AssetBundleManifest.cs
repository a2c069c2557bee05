// GENERATED SKELETON (UnityEngine.AssetBundleModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AssetBundleManifest : UnityEngine.Object
    {
        public virtual string[] GetAllDependencies(string assetBundleName) { return default; }
    }
}

