// GENERATED SKELETON (game asset bundles) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class BundleUtils
{
    public static string BuildFileMd5(System.IO.FileStream a0) { return default; }
    public static string BundleConfig { get; set; }
    public static string BundleConfigTxt;
    public static string BundleMd5 { get; set; }
    public static string BundleName { get; set; }
    public static string BundleSize { get; set; }
    public static string BundleVersion { get; set; }
    public static void DeleteFolder(string path) { }
    public static string GetDownLoadFileURL(string a0, string a1) { return default; }
    public static string GetLocalFilePath(string a0) { return default; }
    public static float GetMByte(long a0) { return default; }
    public static string GetStringSize(long size) { return default; }
    public static string HotfixURL;
    public static bool IsFileInUse(string path) { return default; }
    public static string LocalBundleConfigPath;
    public static string LocalFolder;
    public static string PersistentDataPath { get; set; }
    public static string Platform;
    public static string PlatformId { get; set; }
    public static string ServerHotpatchConfig;
    public static string StreamingAssetsPath { get; set; }
}
