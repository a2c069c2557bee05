// GENERATED SKELETON (UnityEngine.JSONSerializeModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static T FromJson<T>(string json) { return default; }
        public static string ToJson(object obj) { return default; }
    }
}

