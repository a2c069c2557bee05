// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class MeshFilter : UnityEngine.Component
    {
        public UnityEngine.Mesh mesh { get; set; }
        public UnityEngine.Mesh sharedMesh { get; set; }
    }
}

