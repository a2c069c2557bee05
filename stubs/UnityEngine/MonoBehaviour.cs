// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class MonoBehaviour : UnityEngine.Behaviour
    {
        public virtual void CancelInvoke(string methodName) { }
        public virtual void Invoke(string methodName, float time) { }
        public virtual void InvokeRepeating(string methodName, float time, float repeatRate) { }
        public dynamic position;
        public virtual UnityEngine.Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return default; }
        public virtual void StopCoroutine(System.Collections.IEnumerator routine) { }
        public virtual void StopCoroutine(UnityEngine.Coroutine routine) { }
    }
}

