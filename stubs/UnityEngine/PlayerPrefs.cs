// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) { return default; }
        public static int GetInt(string key) { return default; }
        public static string GetString(string key, string defaultValue) { return default; }
        public static string GetString(string key) { return default; }
        public static void SetInt(string key, int value) { }
        public static void SetString(string key, string value) { }
    }
}

