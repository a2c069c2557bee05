// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { }
        public static void LogError(object message) { }
        public static void LogErrorFormat(string format, params object[] args) { }
        public static void LogException(System.Exception exception) { }
        public static void LogFormat(string format, params object[] args) { }
        public static void LogWarning(object message) { }
    }
}

