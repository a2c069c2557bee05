// GENERATED SKELETON (UnityEngine.AndroidJNIModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public virtual void CallStatic(string methodName, params object[] args) { }
        public virtual T CallStatic<T>(string methodName, params object[] args) { return default; }
        public virtual T GetStatic<T>(string fieldName) { return default; }
        public void Dispose() { }
    }
}

