// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class LineRenderer : UnityEngine.Renderer
    {
        public int numCornerVertices { get; set; }
        public int numPositions { get; set; }
        public virtual void SetPosition(int index, UnityEngine.Vector3 position) { }
        public virtual void SetPositions(UnityEngine.Vector3[] positions) { }
        public bool useWorldSpace { get; set; }
    }
}

