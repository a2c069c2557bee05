// GENERATED SKELETON (UnityEngine.AnimationModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Animation : UnityEngine.Behaviour, System.Collections.IEnumerable
    {
        public bool Play() { return default; }
        public IEnumerator GetEnumerator() { yield break; }
    }
}

