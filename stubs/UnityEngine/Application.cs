// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Application
    {
        public static string bundleIdentifier { get; set; }
        public static string dataPath { get; set; }
        public static UnityEngine.NetworkReachability internetReachability { get; set; }
        public static bool isPlaying { get; set; }
        public static void OpenURL(string url) { }
        public static string persistentDataPath { get; set; }
        public static UnityEngine.RuntimePlatform platform { get; set; }
        public static UnityEngine.SystemLanguage systemLanguage { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get; set; }
    }
}

