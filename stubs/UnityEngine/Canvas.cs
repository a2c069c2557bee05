// GENERATED SKELETON (UnityEngine.UIModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Canvas : UnityEngine.Behaviour
    {
        public static void ForceUpdateCanvases() { }
        public UnityEngine.RenderMode renderMode { get; set; }
        public float scaleFactor { get; set; }
        public UnityEngine.Camera worldCamera { get; set; }
    }
}

