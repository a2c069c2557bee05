// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Object
    {
        public static implicit operator bool(UnityEngine.Object v) { return default; }
        public static void Destroy(UnityEngine.Object obj) { }
        public static void DestroyImmediate(UnityEngine.Object obj) { }
        public static void DontDestroyOnLoad(UnityEngine.Object target) { }
        public static T FindObjectOfType<T>() { return default; }
        public static T[] FindObjectsOfType<T>() { return default; }
        public static T Instantiate<T>(T original) { return default; }
        public static T Instantiate<T>(T original, UnityEngine.Transform parent) { return default; }
        public static UnityEngine.Object Instantiate(UnityEngine.Object original) { return default; }
        public static UnityEngine.Object Instantiate(UnityEngine.Object original, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation) { return default; }
        public static T Instantiate<T>(T original, UnityEngine.Transform parent, bool worldPositionStays) { return default; }
        public static bool operator !=(UnityEngine.Object x, UnityEngine.Object y) { return default; }
        public static bool operator ==(UnityEngine.Object x, UnityEngine.Object y) { return default; }
        public UnityEngine.HideFlags hideFlags { get; set; }
        public string name { get; set; }
    }
}

