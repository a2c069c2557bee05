// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct Color
    {
        public Color(float r, float g, float b, float a) { }
        public Color(float r, float g, float b) { }
        public static UnityEngine.Color black { get; set; }
        public static UnityEngine.Color blue { get; set; }
        public static UnityEngine.Color gray { get; set; }
        public static UnityEngine.Color green { get; set; }
        public static UnityEngine.Color Lerp(UnityEngine.Color a, UnityEngine.Color b, float t) { return default; }
        public static UnityEngine.Color operator *(UnityEngine.Color a, UnityEngine.Color b) { return default; }
        public static UnityEngine.Color operator *(UnityEngine.Color a, float b) { return default; }
        public static bool operator ==(UnityEngine.Color lhs, UnityEngine.Color rhs) { return default; }
        public static UnityEngine.Color red { get; set; }
        public static UnityEngine.Color white { get; set; }
        public static UnityEngine.Color yellow { get; set; }
        public float a;
        public float b;
        public float g;
        public float r;
        public static bool operator !=(UnityEngine.Color a, UnityEngine.Color b) { return default; }
    }
}

