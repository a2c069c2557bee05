// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Screen
    {
        public static UnityEngine.Resolution currentResolution { get; set; }
        public static bool fullScreen { get; set; }
        public static int height { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { }
        public static int width { get; set; }
    }
}

