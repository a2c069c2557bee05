// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class GameObject : UnityEngine.Object
    {
        public GameObject(string name) { }
        public GameObject() { }
        public static UnityEngine.GameObject Find(string name) { return default; }
        public bool activeInHierarchy { get; set; }
        public bool activeSelf { get; set; }
        public T AddComponent<T>() { return default; }
        public UnityEngine.GameObject gameObject { get; set; }
        public T GetComponent<T>() { return default; }
        public T GetComponentInChildren<T>() { return default; }
        public T GetComponentInParent<T>() { return default; }
        public T[] GetComponentsInChildren<T>() { return default; }
        public int layer { get; set; }
        public void SendMessage(string methodName, object value, UnityEngine.SendMessageOptions options) { }
        public void SetActive(bool value) { }
        public UnityEngine.Transform transform { get; set; }
    }
}

