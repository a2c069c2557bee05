// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Renderer : UnityEngine.Component
    {
        public bool enabled { get; set; }
        public UnityEngine.Matrix4x4 localToWorldMatrix { get; set; }
        public UnityEngine.Material material { get; set; }
        public UnityEngine.Material sharedMaterial { get; set; }
    }
}

