// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Camera : UnityEngine.Behaviour
    {
        public static UnityEngine.Camera main { get; set; }
        public float aspect { get; set; }
        public float depth { get; set; }
        public dynamic farClipPlane;
        public float fieldOfView;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public UnityEngine.Rect rect { get; set; }
        public void Render() { }
        public void ResetAspect() { }
        public UnityEngine.RenderTexture targetTexture { get; set; }
    }
}

