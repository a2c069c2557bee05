// GENERATED SKELETON (game asset bundles) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class BundleManager : UnityEngine.MonoBehaviour
{
    public static BundleManager Instance;
    public static Action OnDecompressEnter;
    public static Action OnDecompressFinished;
    public static Action<float> OnDecompressProgress;
    public static Action<long, long> OnDownloadEnter;
    public static Action OnDownloadFinished;
    public static Action<float> OnDownloadProgress;
    public static event Action OnEnter;
    public static Action OnFinished;
    public static Action OnLoadDataEnter;
    public static Action OnLoadDataFinished;
    public static Action<float> OnLoadDataProgress;
    public virtual void ChangeState(BundleState a0) { }
    public virtual void Clear() { }
    public BundleState CurrentState;
    public Dictionary<string, string> DeleteBundleConfigs;
    public BundleDownLoadController DownLoadController;
    public long haveDownloadSize;
    public bool IsFinished;
    public bool IsMobileNetWorkAvailable;
    public SimpleJson.JsonObject LocalBundleConfigs;
    public string LocalBundleVersion;
    public virtual void OnCheck() { }
    public virtual void OnUpdateBundleConfigs(List<string> a0) { }
    public virtual void OnUpdateBundleConfigs(string a0, SimpleJson.JsonObject a1) { }
    public virtual void OnUpdateBundleConfigs() { }
    public SimpleJson.JsonObject ServerBundleConfigs;
    public string ServerBundleVersion;
    public long totalDownLoadSize;
}
