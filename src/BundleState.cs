// States of the resource update, in the order they run.
public enum BundleState
{
    CheckForceUpdate,
    Decompress,
    LoadLocalConfig,
    LoadHotpatchConfig,
    LoadServerConfig,
    CompareBundleConfig,
    DeleteUselessFiles,
    CheckNetWork,
    DownloadBundleFiles,
    BundlesComplete,
    LoadBundleFiles,
    Finished
}
