// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public abstract partial class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public virtual object Current { get { return null; } }
        public virtual bool MoveNext() { return false; }
        public virtual void Reset() { }
    }
}

