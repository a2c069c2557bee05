// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Quaternion
    {
        public static float Angle(UnityEngine.Quaternion a, UnityEngine.Quaternion b) { return default; }
        public static UnityEngine.Quaternion AngleAxis(float angle, UnityEngine.Vector3 axis) { return default; }
        public static UnityEngine.Quaternion Euler(UnityEngine.Vector3 euler) { return default; }
        public static UnityEngine.Quaternion Euler(float x, float y, float z) { return default; }
        public static UnityEngine.Quaternion identity { get; set; }
        public static UnityEngine.Quaternion Inverse(UnityEngine.Quaternion rotation) { return default; }
        public static UnityEngine.Quaternion Lerp(UnityEngine.Quaternion a, UnityEngine.Quaternion b, float t) { return default; }
        public static UnityEngine.Quaternion LookRotation(UnityEngine.Vector3 forward) { return default; }
        public static UnityEngine.Quaternion LookRotation(UnityEngine.Vector3 forward, UnityEngine.Vector3 upwards) { return default; }
        public static UnityEngine.Quaternion operator *(UnityEngine.Quaternion lhs, UnityEngine.Quaternion rhs) { return default; }
        public static UnityEngine.Quaternion operator *(UnityEngine.Quaternion rotation, UnityEngine.Vector3 point) { return default; }
        public static UnityEngine.Quaternion Slerp(UnityEngine.Quaternion a, UnityEngine.Quaternion b, float t) { return default; }
        public UnityEngine.Vector3 eulerAngles { get; set; }
    }
}

