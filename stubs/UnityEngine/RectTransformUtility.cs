// GENERATED SKELETON (UnityEngine.UIModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class RectTransformUtility
    {
        public static UnityEngine.Vector2 WorldToScreenPoint(UnityEngine.Camera cam, UnityEngine.Vector3 worldPoint) { return default; }
    }
}

