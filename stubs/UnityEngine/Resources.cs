// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Resources
    {
        public static UnityEngine.Object Load(string path, System.Type systemTypeInstance) { return default; }
        public static UnityEngine.Object Load(string path) { return default; }
        public static T Load<T>(string path) { return default; }
        public static UnityEngine.AsyncOperation UnloadUnusedAssets() { return default; }
    }
}

