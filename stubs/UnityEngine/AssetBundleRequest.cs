// GENERATED SKELETON (UnityEngine.AssetBundleModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AssetBundleRequest : UnityEngine.AsyncOperation
    {
        public UnityEngine.Object asset { get; set; }
    }
}

