// Small game helpers: scene checks, time and name formatting, byte packing, hierarchy helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Utils
{
    const string LaunchVersionKey = "launch_version";
    /// <summary>
    /// Cached so the answer stays the same for the whole session, even though the first read
    /// already stores the new version.
    /// </summary>
    static bool? _isLaunchNewVersion;

    // True on the first launch of this app version; the version is remembered in PlayerPrefs.
    public static bool IsLaunchNewVersion
    {
        get
        {
            if (!_isLaunchNewVersion.HasValue)
            {
                // Compared before storing, so the first read of a session still sees the previous
                // launch's version.
                _isLaunchNewVersion = PlayerPrefs.GetString(LaunchVersionKey, string.Empty) != Application.version;
                PlayerPrefs.SetString(LaunchVersionKey, Application.version);
                PlayerPrefs.Save();
            }
            return _isLaunchNewVersion.Value;
        }
    }

    static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    public static bool IsSplashScreen() { return ActiveScene == Singleton.splashScene; }
    public static bool IsMainMenu() { return ActiveScene == Singleton.mainmenuScene; }

    public static bool IsGameScene()
    {
        string scene = ActiveScene;
        // Every scene other than init, splash and main menu counts as a game scene.
        return scene != Singleton.initScene && scene != Singleton.splashScene && scene != Singleton.mainmenuScene;
    }

    public static bool ArrayIsNullOrEmpty<T>(T[] array) { return array == null || array.Length == 0; }

    public static bool ListIsNullOrEmpty(this IList self) { return self == null || self.Count == 0; }

    // Every object under root by name (the first of equal names wins), root itself excluded.
    public static Dictionary<string, GameObject> CollectAllGameObjects(GameObject root)
    {
        var result = new Dictionary<string, GameObject>();
        // The true argument includes inactive objects.
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            if (t.gameObject != root && !result.ContainsKey(t.name)) result.Add(t.name, t.gameObject);
        }
        return result;
    }

    public static void RemoveChildren(Transform parent)
    {
        // Walks from the last child down; Destroy is deferred to the end of the frame, so the
        // children and childCount are still there right after this call.
        for (int i = parent.childCount - 1; i >= 0; i--) UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
    }

    public static string GetStringList(object[] list)
    {
        if (list == null) return string.Empty;
        var sb = new StringBuilder();
        // Every item gets a leading space: {1, "a"} gives " 1 a", and a null item adds only its
        // space.
        foreach (object item in list) sb.Append(' ').Append(item);
        return sb.ToString();
    }

    public static string GetTag(string tag) { return string.IsNullOrEmpty(tag) ? string.Empty : "[" + tag + "]"; }

    public static string UsernameWithClanTag(string username, string clanTag)
    {
        // ("player", "ABC") gives "[ABC] player"; an empty tag gives the name alone.
        return string.IsNullOrEmpty(clanTag) ? username : GetTag(clanTag) + " " + username;
    }

    public static string HumanTime(float seconds, bool showMilliseconds)
    {
        // Hours appear from 3600 seconds on: 3599.5 gives "59:59", 3600 gives "1:00:00".
        return HumanTime(seconds, showMilliseconds, seconds >= 3600f);
    }

    // "m:ss", "h:mm:ss", with ".fff" when milliseconds are asked for.
    public static string HumanTime(float seconds, bool showMilliseconds, bool showHours)
    {
        // Negative input shows as zero. Without hours the minutes run past 59: 3725 seconds gives
        // "62:05", and 1.25 with milliseconds gives "0:01.250".
        if (seconds < 0f) seconds = 0f;
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        string text = showHours
            ? string.Format("{0}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds)
            : string.Format("{0}:{1:00}", (int)t.TotalMinutes, t.Seconds);
        return showMilliseconds ? text + "." + t.Milliseconds.ToString("000") : text;
    }

    public static string PositionSuffix(int position)
    {
        // 11, 12 and 13 of each hundred (111, 212, ...) take "th"; otherwise the last digit
        // decides: 22 gives "nd", 101 gives "st".
        int n = position % 100;
        if (n >= 11 && n <= 13) return "th";
        switch (position % 10)
        {
            case 1: return "st";
            case 2: return "nd";
            case 3: return "rd";
            default: return "th";
        }
    }

    // Unix time in seconds.
    public static object Timestamp() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    // Moves a toward b on the 0..1 loop by the shorter way, wrapping at 1.
    public static float LerpAround01(float a, float b, float t)
    {
        float diff = b - a;
        // a 0.9, b 0.1: diff -0.8 wraps to 0.2; with t 0.5, r is 1.0, folded back to 0.0. t is
        // clamped to 0..1.
        if (diff > 0.5f) diff -= 1f;
        else if (diff < -0.5f) diff += 1f;
        float r = a + diff * Mathf.Clamp01(t);
        return r - Mathf.Floor(r);
    }

    // Little-endian packing.
    public static void ShortToBytes(short value, out byte byte1, out byte byte2)
    {
        // 0x1234 gives byte1 0x34 and byte2 0x12; negative values keep their two's-complement
        // bits.
        byte1 = (byte)(value & 0xff);
        byte2 = (byte)((value >> 8) & 0xff);
    }

    public static short BytesToShort(byte[] bytes, ref int offset)
    {
        // Reads the two bytes at offset and moves offset past them; the cast to short restores the
        // sign, so 0xFF, 0xFF gives -1.
        short value = (short)(bytes[offset] | (bytes[offset + 1] << 8));
        offset += 2;
        return value;
    }

    public static byte[] IntToBytes(int value)
    {
        // Lowest byte first, the order BytesToInt reads back.
        return new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
    }

    public static int BytesToInt(byte[] bytes, ref int offset)
    {
        // Needs four bytes from offset, or it throws IndexOutOfRangeException before offset moves.
        int value = bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | (bytes[offset + 3] << 24);
        offset += 4;
        return value;
    }
}
