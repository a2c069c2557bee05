// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Component : UnityEngine.Object
    {
        public UnityEngine.GameObject gameObject { get; set; }
        public virtual T GetComponent<T>() { return default; }
        public virtual T GetComponentInChildren<T>() { return default; }
        public virtual T GetComponentInParent<T>() { return default; }
        public virtual T[] GetComponentsInChildren<T>() { return default; }
        public UnityEngine.Transform transform { get; set; }
    }
}

