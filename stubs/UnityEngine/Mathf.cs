// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Mathf
    {
        public static float Abs(float f) { return default; }
        public static int Abs(int value) { return default; }
        public static float Ceil(float f) { return default; }
        public static int CeilToInt(float f) { return default; }
        public static int Clamp(int value, int min, int max) { return default; }
        public static float Clamp(float value, float min, float max) { return default; }
        public static float Clamp01(float value) { return default; }
        public static float Cos(float f) { return default; }
        public static float Floor(float f) { return default; }
        public static int FloorToInt(float f) { return default; }
        public const float Infinity = default(float);
        public static float Lerp(float a, float b, float t) { return default; }
        public static int Max(int a, int b) { return default; }
        public static float Max(float a, float b) { return default; }
        public static int Min(int a, int b) { return default; }
        public static float Min(float a, float b) { return default; }
        public static float MoveTowards(float current, float target, float maxDelta) { return default; }
        public const float PI = default(float);
        public static float Pow(float f, float p) { return default; }
        public const float Rad2Deg = default(float);
        public static int RoundToInt(float f) { return default; }
        public static float Sign(float f) { return default; }
        public static float Sin(float f) { return default; }
    }
}

