// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum BundleState
{
    BundlesComplete,
    CheckForceUpdate,
    CheckNetWork,
    CompareBundleConfig,
    Decompress,
    DeleteUselessFiles,
    DownloadBundleFiles,
    Finished,
    LoadBundleFiles,
    LoadHotpatchConfig,
    LoadLocalConfig,
    LoadServerConfig
}
