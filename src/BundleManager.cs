// Runs the resource update as a state machine over the Bundle* state components on its object, keeps the local and server bundle configs and saves the local one, and reports progress events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimpleJson;
using UnityEngine;

/// <summary>
/// Each BundleState maps to one component on this GameObject, and ChangeState runs the component
/// for the state it is given. The public fields below hold the state shared between those steps:
/// versions, both configs, deletions and download sizes.
/// </summary>
public class BundleManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this and OnDestroy clears it only while it still points at this object, so a
    /// second manager would replace the reference.
    /// </summary>
    public static BundleManager Instance;

    /// <summary>
    /// Only OnEnter is an event, and it is the only one of these raised in this class; the others
    /// are plain delegate fields that any code can assign or invoke.
    /// </summary>
    public static event Action OnEnter;
    public static Action OnDecompressEnter;
    public static Action<float> OnDecompressProgress;
    public static Action OnDecompressFinished;
    public static Action<long, long> OnDownloadEnter;
    public static Action<float> OnDownloadProgress;
    public static Action OnDownloadFinished;
    public static Action OnLoadDataEnter;
    public static Action<float> OnLoadDataProgress;
    public static Action OnLoadDataFinished;
    public static Action OnFinished;

    public BundleState CurrentState;
    public bool IsFinished;
    public bool IsMobileNetWorkAvailable;
    public string LocalBundleVersion;
    public string ServerBundleVersion;
    public JsonObject LocalBundleConfigs;
    public JsonObject ServerBundleConfigs;
    public Dictionary<string, string> DeleteBundleConfigs;
    public long haveDownloadSize;
    public long totalDownLoadSize;
    public BundleDownLoadController DownLoadController;

    /// <summary>
    /// Filled once in Awake. ChangeState indexes it directly, so a state that was never added
    /// throws KeyNotFoundException.
    /// </summary>
    readonly Dictionary<BundleState, BundleBehaviorsBase> _states = new Dictionary<BundleState, BundleBehaviorsBase>();

    void Awake()
    {
        Instance = this;
        // Keeps the manager and every state component alive across scene loads, so an update keeps
        // running through a scene change.
        DontDestroyOnLoad(gameObject);
        // The order of these calls does not set the run order; that comes from whichever state
        // ChangeState is given next.
        AddState<BundleCheckForceUpdate>(BundleState.CheckForceUpdate);
        AddState<BundleDecompress>(BundleState.Decompress);
        AddState<BundleLoadLocalConfig>(BundleState.LoadLocalConfig);
        AddState<BundleLoadHotpatchConfig>(BundleState.LoadHotpatchConfig);
        AddState<BundleLoadServerConfig>(BundleState.LoadServerConfig);
        AddState<BundleCompareBundleConfig>(BundleState.CompareBundleConfig);
        AddState<BundleDeleteUselessFiles>(BundleState.DeleteUselessFiles);
        AddState<BundleCheckNetWork>(BundleState.CheckNetWork);
        AddState<BundleDownloadFiles>(BundleState.DownloadBundleFiles);
        AddState<BundleComplete>(BundleState.BundlesComplete);
        AddState<BundleLoadFiles>(BundleState.LoadBundleFiles);
        AddState<BundleFinished>(BundleState.Finished);
        DownLoadController = GetComponent<BundleDownLoadController>();
        if (DownLoadController == null) DownLoadController = gameObject.AddComponent<BundleDownLoadController>();
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    void AddState<T>(BundleState state) where T : BundleBehaviorsBase
    {
        // A component already on the object is reused, so settings made in the editor survive, and
        // OnInit(this) hands it the manager before it can be run.
        T behaviour = GetComponent<T>();
        if (behaviour == null) behaviour = gameObject.AddComponent<T>();
        behaviour.OnInit(this);
        _states[state] = behaviour;
    }

    // Starts the update from the force-update check.
    public void OnCheck()
    {
        // DownLoadController is assigned in Awake, so this must not run before Awake; IsFinished
        // is reset here because Clear and a finished earlier run leave it in use.
        IsFinished = false;
        DownLoadController.OnInit();
        if (OnEnter != null) OnEnter();
        ChangeState(BundleState.CheckForceUpdate);
    }

    public void ChangeState(BundleState state)
    {
        // CurrentState is logged before it is overwritten, so the line shows the transition, for
        // example "CheckForceUpdate -> Decompress".
        Debug.Log("BundleManager state " + CurrentState + " -> " + state);
        CurrentState = state;
        // IsFinished is set before the Finished behaviour runs, so anything that behaviour
        // triggers already sees the update as done.
        if (state == BundleState.Finished) IsFinished = true;
        // The behaviour runs synchronously here, so a behaviour that calls ChangeState while it
        // runs nests one transition inside the other.
        _states[state].BundleBehaviorsRun();
    }

    // Forgets the update so the next start checks again.
    public void Clear()
    {
        // Stopping every state's coroutines halts a step in progress; Clear does not call
        // ChangeState, so nothing runs again until OnCheck.
        foreach (var state in _states.Values) state.StopAllCoroutines();
        IsFinished = false;
        CurrentState = BundleState.CheckForceUpdate;
        LocalBundleVersion = null;
        ServerBundleVersion = null;
        LocalBundleConfigs = null;
        ServerBundleConfigs = null;
        DeleteBundleConfigs = null;
        haveDownloadSize = 0L;
        totalDownLoadSize = 0L;
        IsMobileNetWorkAvailable = false;
        if (BundleLoadManager.Instance != null) BundleLoadManager.Instance.OnClear();
    }

    // Deleted files leave the local config.
    public void OnUpdateBundleConfigs(List<string> removeBundleKey)
    {
        // With no local config there is nothing to remove, and the file is not rewritten.
        if (LocalBundleConfigs == null) return;
        // Keys are gathered first and removed afterwards, because removing from the JsonObject
        // while enumerating it would break the enumeration.
        var keys = new List<string>();
        foreach (var pair in LocalBundleConfigs)
        {
            var entry = pair.Value as JsonObject;
            // Each value must be a JsonObject. An entry matches by its BundleName, falling back to
            // its key; for example, key "ui" with BundleName "ui.bundle" is removed when the list
            // holds either "ui" or "ui.bundle".
            string name = entry.GetString(BundleUtils.BundleName, pair.Key);
            if (removeBundleKey.Contains(name) || removeBundleKey.Contains(pair.Key)) keys.Add(pair.Key);
        }
        foreach (string key in keys) LocalBundleConfigs.Remove(key);
        SaveLocalConfig();
    }

    // A downloaded file enters the local config under its server key, so an interrupted update
    // resumes with what is already on disk.
    public void OnUpdateBundleConfigs(string bundleKey, JsonObject jsonObject)
    {
        // The server entry found by object identity, not by equal content, supplies the key; when
        // none matches, bundleKey is used, and if several match, the last one wins.
        string key = bundleKey;
        if (ServerBundleConfigs != null)
        {
            foreach (var pair in ServerBundleConfigs)
            {
                if (ReferenceEquals(pair.Value, jsonObject)) key = pair.Key;
            }
        }
        if (LocalBundleConfigs == null) LocalBundleConfigs = new JsonObject();
        // Adds or overwrites a single entry and saves at once, so every finished file is recorded
        // on disk before the next one starts.
        LocalBundleConfigs[key] = jsonObject;
        SaveLocalConfig();
    }

    // All files are up to date: the local config takes the server version and its key set.
    public void OnUpdateBundleConfigs()
    {
        if (LocalBundleConfigs == null) LocalBundleConfigs = new JsonObject();
        if (ServerBundleConfigs != null)
        {
            var stale = new List<string>();
            // Only local keys the server no longer lists are dropped; server keys missing locally
            // are not added here, since they enter one by one through the per-file overload.
            foreach (string key in LocalBundleConfigs.Keys)
            {
                if (!ServerBundleConfigs.ContainsKey(key)) stale.Add(key);
            }
            foreach (string key in stale) LocalBundleConfigs.Remove(key);
        }
        // The version is taken even when ServerBundleVersion is null, and SaveLocalConfig then
        // writes it as an empty string.
        LocalBundleVersion = ServerBundleVersion;
        SaveLocalConfig();
    }

    /// <summary>
    /// Rewrites the whole file in the BundleUtils JSON layout, as UTF-8 without a byte-order mark.
    /// CreateDirectory does nothing when the folder exists, and a null config is written as an
    /// empty object.
    /// </summary>
    void SaveLocalConfig()
    {
        var json = new JsonObject();
        json[BundleUtils.BundleVersion] = LocalBundleVersion ?? string.Empty;
        json[BundleUtils.BundleConfig] = LocalBundleConfigs ?? new JsonObject();
        Directory.CreateDirectory(BundleUtils.LocalFolder);
        File.WriteAllText(BundleUtils.LocalBundleConfigPath, json.ToString(), new UTF8Encoding(false));
    }
}
