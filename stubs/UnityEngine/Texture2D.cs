// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Texture2D : UnityEngine.Texture
    {
        public Texture2D(int width, int height) { }
        public Texture2D(int width, int height, UnityEngine.TextureFormat textureFormat, bool mipChain) { }
        public void Apply() { }
        public byte[] EncodeToPNG() { return default; }
        public bool LoadImage(byte[] data) { return default; }
        public void ReadPixels(UnityEngine.Rect source, int destX, int destY) { }
    }
}

