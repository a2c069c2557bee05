// GENERATED SKELETON (game extension helpers) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class MyExtensions
{
    public static SimpleJson.JsonObject Clone(this SimpleJson.JsonObject json) { return default; }
    public static bool Contains(this string self, params string[] values) { return default; }
    public static SimpleJson.JsonArray GetArray(this SimpleJson.JsonObject json, string key) { return default; }
    public static T[] GetArray<T>(this SimpleJson.JsonObject json, string key) { return default; }
    public static bool GetBool(this SimpleJson.JsonObject json, string key, bool defaultValue = false) { return default; }
    public static double GetDouble(this SimpleJson.JsonObject json, string key, double defaultValue = 0) { return default; }
    public static float GetFloat(this SimpleJson.JsonObject json, string key, float defaultValue = 0) { return default; }
    public static int GetInt(this SimpleJson.JsonObject json, string key, int defaultValue = 0) { return default; }
    public static int[] GetIntArray(this SimpleJson.JsonObject json, string key) { return default; }
    public static List<int> GetIntList(this SimpleJson.JsonArray array) { return default; }
    public static SimpleJson.JsonObject GetJson(this SimpleJson.JsonObject json, string key) { return default; }
    public static long GetLong(this SimpleJson.JsonObject json, string key, long defaultValue = 0) { return default; }
    public static string GetString(this SimpleJson.JsonObject json, string key, string defaultValue = null) { return default; }
    public static string[] GetStringArray(this SimpleJson.JsonObject json, string key) { return default; }
    public static bool IsSameValue(SimpleJson.JsonObject json, string key, object value) { return default; }
    public static SimpleJson.JsonObject ToJson(this string text) { return default; }
}
