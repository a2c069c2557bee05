// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Mesh : UnityEngine.Object
    {
        public Mesh() { }
        public void Clear() { }
        public void MarkDynamic() { }
        public void SetColors(List<UnityEngine.Color> inColors) { }
        public void SetTriangles(List<int> triangles, int submesh) { }
        public void SetVertices(List<UnityEngine.Vector3> inVertices) { }
        public int[] triangles { get; set; }
        public UnityEngine.Vector2[] uv { get; set; }
        public UnityEngine.Vector2[] uv2 { get; set; }
        public UnityEngine.Vector3[] vertices { get; set; }
    }
}

