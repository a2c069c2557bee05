// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Vector3
    {
        public Vector3(float x, float y, float z) { }
        public Vector3(float x, float y) { }
        public static float Angle(UnityEngine.Vector3 from, UnityEngine.Vector3 to) { return default; }
        public static UnityEngine.Vector3 Cross(UnityEngine.Vector3 lhs, UnityEngine.Vector3 rhs) { return default; }
        public static float Distance(UnityEngine.Vector3 a, UnityEngine.Vector3 b) { return default; }
        public static float Dot(UnityEngine.Vector3 lhs, UnityEngine.Vector3 rhs) { return default; }
        public static UnityEngine.Vector3 down { get; set; }
        public static UnityEngine.Vector3 forward { get; set; }
        public static UnityEngine.Vector3 Lerp(UnityEngine.Vector3 a, UnityEngine.Vector3 b, float t) { return default; }
        public static UnityEngine.Vector3 one { get; set; }
        public static UnityEngine.Vector3 operator *(UnityEngine.Vector3 a, float d) { return default; }
        public static UnityEngine.Vector3 operator *(float d, UnityEngine.Vector3 a) { return default; }
        public static UnityEngine.Vector3 operator +(UnityEngine.Vector3 a, UnityEngine.Vector3 b) { return default; }
        public static UnityEngine.Vector3 operator -(UnityEngine.Vector3 a, UnityEngine.Vector3 b) { return default; }
        public static UnityEngine.Vector3 operator -(UnityEngine.Vector3 a0) { return default; }
        public static UnityEngine.Vector3 operator /(UnityEngine.Vector3 a, float d) { return default; }
        public static bool operator ==(UnityEngine.Vector3 lhs, UnityEngine.Vector3 rhs) { return default; }
        public static float SqrMagnitude(UnityEngine.Vector3 vector) { return default; }
        public static UnityEngine.Vector3 up { get; set; }
        public static UnityEngine.Vector3 zero { get; set; }
        public float magnitude { get; set; }
        public void Normalize() { }
        public UnityEngine.Vector3 normalized { get { return default; } set { } }
        public float sqrMagnitude { get; set; }
        public float x;
        public float y;
        public float z;
        public static bool operator !=(UnityEngine.Vector3 a, UnityEngine.Vector3 b) { return default; }
    }
}

