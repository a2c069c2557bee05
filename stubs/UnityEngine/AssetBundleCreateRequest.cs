// GENERATED SKELETON (UnityEngine.AssetBundleModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AssetBundleCreateRequest : UnityEngine.AsyncOperation
    {
        public UnityEngine.AssetBundle assetBundle { get; set; }
    }
}

