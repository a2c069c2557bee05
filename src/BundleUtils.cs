// Paths, addresses, config keys and file helpers of the resource (asset bundle) update.
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The string properties are the key names of the config JSON, and the path helpers place local
/// files under a folder per platform.
/// </summary>
public static class BundleUtils
{
    // Bundle config JSON: {"BundleVersion": v, "BundleConfig": {key: {"BundleName", "BundleMd5", "BundleSize"}}}
    public static string BundleConfig { get { return "BundleConfig"; } }
    public static string BundleVersion { get { return "BundleVersion"; } }
    public static string BundleName { get { return "BundleName"; } }
    public static string BundleMd5 { get { return "BundleMd5"; } }
    public static string BundleSize { get { return "BundleSize"; } }
    public static string BundleConfigTxt = "BundleConfig.txt";

    /// <summary>
    /// This is the RuntimePlatform name, with IPhonePlayer renamed: Android gives "Android" and
    /// IPhonePlayer gives "iOS". LocalFolder uses it as a folder name.
    /// </summary>
    public static string Platform
    {
        get
        {
            string p = Application.platform.ToString();
            return p == "IPhonePlayer" ? "iOS" : p;
        }
    }

    /// <summary>
    /// The lower-case form, for example "ios" or "android".
    /// </summary>
    public static string PlatformId { get { return Platform.ToLowerInvariant(); } }

    public static string PersistentDataPath { get { return Application.persistentDataPath; } }

    // As a URL, the way WWW reads it.
    public static string StreamingAssetsPath
    {
        get
        {
            string path = Application.streamingAssetsPath;
            return path.Contains("://") ? path : "file://" + path;
        }
    }

    /// <summary>
    /// For example, a persistent path "/data" on iPhone gives "/data/iOS", and the local config
    /// then lives at "/data/iOS/BundleConfig.txt".
    /// </summary>
    public static string LocalFolder { get { return PersistentDataPath + "/" + Platform; } }
    public static string LocalBundleConfigPath { get { return GetLocalFilePath(BundleConfigTxt); } }

    public static string HotfixURL { get { return GameConfig.ServerUrl + "/hotfix/check"; } }
    public static string ServerHotpatchConfig { get { return GameConfig.ServerUrl + "/hotpatch/config"; } }

    /// <summary>
    /// No escaping is done: version "1.2" and file "a.bundle" give
    /// "{ServerUrl}/bundles/1.2/a.bundle".
    /// </summary>
    public static string GetDownLoadFileURL(string version, string fileName)
    {
        return string.Format("{0}/bundles/{1}/{2}", GameConfig.ServerUrl, version, fileName);
    }

    public static string GetLocalFilePath(string fileName)
    {
        return LocalFolder + "/" + fileName;
    }

    public static float GetMByte(long size)
    {
        // 1048576 is 1024 × 1024, so 3145728 bytes gives 3.0.
        return size / 1048576f;
    }

    public static string GetStringSize(long size)
    {
        // Binary units, each chosen by the largest threshold reached, with trailing zeros dropped:
        // 1536 gives "1.5KB", 1048576 gives "1MB" and 1000 gives "1000B". The number is formatted
        // in the current culture.
        if (size >= 1073741824L) return (size / 1073741824d).ToString("0.##") + "GB";
        if (size >= 1048576L) return (size / 1048576d).ToString("0.##") + "MB";
        if (size >= 1024L) return (size / 1024d).ToString("0.##") + "KB";
        return size + "B";
    }

    // MD5 of the whole stream, lower-case hex.
    public static string BuildFileMd5(FileStream stream)
    {
        // Rewinding makes a stream that was already written or read hash from its start; the
        // stream must be seekable, is left at its end and is not closed.
        stream.Seek(0, SeekOrigin.Begin);
        using (var md5 = MD5.Create())
        {
            var sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(stream)) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    public static bool IsFileInUse(string path)
    {
        try
        {
            // Opening with FileShare.None fails while any other handle is open. A missing file
            // throws FileNotFoundException, an IOException, so it also reports true;
            // UnauthorizedAccessException is not caught.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            return false;
        }
        catch (IOException)
        {
            return true;
        }
    }

    public static void DeleteFolder(string path)
    {
        // Deletes recursively and does nothing when the folder is absent.
        if (Directory.Exists(path)) Directory.Delete(path, true);
    }
}
