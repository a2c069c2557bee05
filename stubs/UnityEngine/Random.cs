// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public static partial class Random
    {
        public static UnityEngine.Vector3 insideUnitSphere { get; set; }
        public static int Range(int min, int max) { return default; }
        public static float Range(float min, float max) { return default; }
    }
}

