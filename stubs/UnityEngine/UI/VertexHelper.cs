// GENERATED SKELETON (UnityEngine.UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.UI
{
    public partial class VertexHelper : System.IDisposable
    {
        public virtual void AddTriangle(int idx0, int idx1, int idx2) { }
        public virtual void AddVert(UnityEngine.UIVertex v) { }
        public virtual void Clear() { }
        public void Dispose() { }
    }
}

