// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
        public static bool operator !=(UnityEngine.Rect lhs, UnityEngine.Rect rhs) { return default; }
        public static UnityEngine.Rect zero { get; set; }
        public float height { get; set; }
        public UnityEngine.Vector2 size { get; set; }
        public float width { get; set; }
        public float x { get; set; }
        public float xMax { get; set; }
        public float xMin { get; set; }
        public float y { get; set; }
        public float yMax { get; set; }
        public float yMin { get; set; }
        public static bool operator ==(UnityEngine.Rect a, UnityEngine.Rect b) { return default; }
    }
}

