// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class RectTransform : UnityEngine.Transform
    {
        public UnityEngine.Vector2 anchoredPosition { get; set; }
        public UnityEngine.Vector3 anchoredPosition3D { get; set; }
        public UnityEngine.Vector2 anchorMax { get; set; }
        public UnityEngine.Vector2 anchorMin { get; set; }
        public void GetWorldCorners(UnityEngine.Vector3[] fourCornersArray) { }
        public UnityEngine.Vector2 offsetMin { get; set; }
        public UnityEngine.Rect rect { get; set; }
        public void SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis axis, float size) { }
        public UnityEngine.Vector2 sizeDelta { get; set; }
        public enum Axis
        {
            Horizontal,
            Vertical
        }
    }
}

