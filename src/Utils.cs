// GENERATED SKELETON (game utils) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class Utils
{
    public static bool ArrayIsNullOrEmpty(dynamic a0) { return default; }
    public static bool ArrayIsNullOrEmpty<TM1>(UnityEngine.UI.Image[] a0) { return default; }
    public static int BytesToInt(byte[] a0, ref int a1) { return default; }
    public static short BytesToShort(byte[] a0, ref int a1) { return default; }
    public static dynamic CollectAllGameObjects(UnityEngine.GameObject a0) { return default; }
    public static dynamic GetStringList(dynamic a0) { return default; }
    public static string GetTag(string a0) { return default; }
    public static string HumanTime(float a0, bool a1, bool a2) { return default; }
    public static dynamic HumanTime(float a0, bool a1) { return default; }
    public static byte[] IntToBytes(int a0) { return default; }
    public static bool IsGameScene() { return default; }
    public static bool IsLaunchNewVersion;
    public static bool IsMainMenu() { return default; }
    public static bool IsSplashScreen() { return default; }
    public static float LerpAround01(float a0, float a1, float a2) { return default; }
    public static bool ListIsNullOrEmpty(this System.Collections.IList self) { return default; }
    public static dynamic PositionSuffix(int a0) { return default; }
    public static void RemoveChildren(UnityEngine.Transform a0) { }
    public static void ShortToBytes(short a0, out byte a1, out byte a2) { a1 = default; a2 = default; }
    public static object Timestamp() { return default; }
    public static string UsernameWithClanTag(string a0, string a1) { return default; }
}
