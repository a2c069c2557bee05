// Stand-in for the Java side of the maker's Android SDKs that the game calls through AndroidJavaObject: the promotion SDK (com.cmplay.internalpush.CMPPromotionUtils) reports a folder's free disk space; the share SDK (com.privifen.share.EvriRixUtils) logs what it gets, on a device with no share app installed; every other call has no device and returns nothing.
using System.IO;

public static class AndroidSdks
{
    public static object CallStatic(string className, string method, object[] args)
    {
        if (className == "com.cmplay.internalpush.CMPPromotionUtils" && method == "getPathMemory")
            return FreeBytes((string)args[0]);
        if (className == "com.privifen.share.EvriRixUtils")
        {
            UnityEngine.Debug.Log("[share] " + method + "(" + string.Join(", ", System.Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
            if (method.StartsWith("is") && method.EndsWith("Installed")) return false;
        }
        return null;
    }

    static long FreeBytes(string path)
    {
        var dir = new DirectoryInfo(Path.GetFullPath(path));
        while (dir != null && !dir.Exists) dir = dir.Parent;
        return new DriveInfo(dir == null ? "/" : dir.FullName).AvailableFreeSpace;
    }
}
