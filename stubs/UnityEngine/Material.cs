// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Material : UnityEngine.Object
    {
        public Material(UnityEngine.Material source) { }
        public UnityEngine.Color color { get; set; }
        public UnityEngine.Texture mainTexture { get; set; }
    }
}

