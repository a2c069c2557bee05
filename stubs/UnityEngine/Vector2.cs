// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Vector2
    {
        public Vector2(float x, float y) { }
        public static float Angle(UnityEngine.Vector2 from, UnityEngine.Vector2 to) { return default; }
        public static implicit operator UnityEngine.Vector3(UnityEngine.Vector2 v) { return default; }
        public static implicit operator UnityEngine.Vector2(UnityEngine.Vector3 v) { return default; }
        public static float Distance(UnityEngine.Vector2 a, UnityEngine.Vector2 b) { return default; }
        public static float Dot(UnityEngine.Vector2 lhs, UnityEngine.Vector2 rhs) { return default; }
        public static UnityEngine.Vector2 Lerp(UnityEngine.Vector2 a, UnityEngine.Vector2 b, float t) { return default; }
        public static UnityEngine.Vector2 operator *(UnityEngine.Vector2 a, float d) { return default; }
        public static UnityEngine.Vector2 operator +(UnityEngine.Vector2 a, UnityEngine.Vector2 b) { return default; }
        public static UnityEngine.Vector2 operator -(UnityEngine.Vector2 a, UnityEngine.Vector2 b) { return default; }
        public static UnityEngine.Vector2 operator /(UnityEngine.Vector2 a, float d) { return default; }
        public static float SqrMagnitude(UnityEngine.Vector2 a) { return default; }
        public static UnityEngine.Vector2 zero { get; set; }
        public float magnitude { get; set; }
        public UnityEngine.Vector2 normalized { get { return default; } set { } }
        public float x;
        public float y;
    }
}

