// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class RenderTexture : UnityEngine.Texture
    {
        public RenderTexture(int width, int height, int depth, UnityEngine.RenderTextureFormat format) { }
        public RenderTexture(int width, int height, int depth) { }
        public static UnityEngine.RenderTexture active { get; set; }
        public int antiAliasing { get; set; }
        public virtual bool Create() { return default; }
        public virtual bool IsCreated() { return default; }
        public virtual void Release() { }
    }
}

