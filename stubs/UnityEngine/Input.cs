// GENERATED SKELETON (UnityEngine.InputLegacyModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Input
    {
        public static float GetAxis(string axisName) { return default; }
        public static bool GetKey(UnityEngine.KeyCode key) { return default; }
        public static bool GetKeyDown(UnityEngine.KeyCode key) { return default; }
        public static bool GetKeyUp(UnityEngine.KeyCode key) { return default; }
        public static bool GetMouseButtonDown(int button) { return default; }
        public static int touchCount { get; set; }
        public static UnityEngine.Touch[] touches { get; set; }
    }
}

