/*
 * Loads assets from asset bundles on local storage, using the dependency manifest to open each
 * bundle's dependencies first, and caches loaded objects by name. The progress overload of
 * LoadAssetAsync must finish first, because it loads the manifest, preloads i2languages and
 * registers GeneralNew; until then the synchronous LoadAsset returns null. Two caches hold
 * results: a persistent one emptied only by OnClear, and a level-scoped one emptied by OnRelease
 * and after every level load. Bundles are unloaded with false right after their asset is taken, so
 * loaded objects stay alive while bundle memory is freed.
 */
using UnityEngine;
using U2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BundleLoadManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null until this component has awoken, and the last instance to
    /// wake replaces it.
    /// </summary>
    private static BundleLoadManager _instance;

    /// <summary>
    /// When true, LoadPrefab puts prefabs into the level-scoped cache even when persistence was
    /// requested.
    /// </summary>
    private bool _forceReleaseCache;

    /// <summary>
    /// 依赖Manifest文件
    /// </summary>
    private AssetBundleManifest _bundleManifest;

    // 采用常驻内存
    private Dictionary<string, UnityEngine.Object> _dontDestoryObjects = new Dictionary<string, UnityEngine.Object>();

    // 场景
    private AssetBundle _sceneBundle;
    // 加载过的资源
    private Dictionary<string, UnityEngine.Object> _loadedObjects = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Each of the manifest's two loading phases contributes half of the reported progress.
    /// </summary>
    private float _preLoadPercent = 0.5f;

    public static BundleLoadManager Instance
    {
        get { return _instance; }
    }


    void Awake()
    {
        _instance = this;
        // Subscribed here and removed in OnDestroy, so BundleManager does not keep calling a
        // destroyed instance.
        BundleManager.OnLoadDataEnter += OnLoadDataEnter;
    }

    void OnDestroy()
    {
        BundleManager.OnLoadDataEnter -= OnLoadDataEnter;
    }

    private void OnLoadDataEnter()
    {
        U2.Debugger.LogFormatColor("red", "OnLoadDataEnter开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        // Compares total device memory with the limit from the SDK helper; a device at or below
        // the limit uses the level-scoped cache for prefabs.
        _forceReleaseCache = Singleton<NativeHelper>.Instance.TotalMemory <= PriviFenSDKUtils.Instance.getLimitResMemory();
        U2.Debugger.LogFormatColor("red", _forceReleaseCache ? "内存不足1G." : "内存大于1G.");
        U2.Debugger.LogFormatColor("red", "OnLoadDataEnter结束时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
    }

    public void OnClear()
    {
        _bundleManifest = null;
        _sceneBundle = null;
        _dontDestoryObjects.Clear();
        _loadedObjects.Clear();
    }

    public void OnRelease()
    {
        foreach(var item in _loadedObjects)
        {
            U2.Debugger.LogFormatColor("red", "释放资源,资源名字:{0}", item.Key);
        }

        _loadedObjects.Clear();
    }

    /// <summary>
    /// Runs after a new level has loaded from the scene bundle, so the bundle is unloaded with
    /// false, keeping the loaded scene's objects, and level-scoped assets are dropped.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (null != _sceneBundle)
        {
            _sceneBundle.Unload(false);
            _sceneBundle = null;
        }

        OnRelease();
    }

    #region loadfunctions

    /// <summary>
    /// A null object is never cached, so a failed load is tried again on the next request; an
    /// existing key is overwritten.
    /// </summary>
    private void SetLoadObject(string name, UnityEngine.Object obj, bool isDontDestory)
    {
        if (null != obj)
        {
            if (isDontDestory)
            {
                if (_dontDestoryObjects.ContainsKey(name))
                {
                    _dontDestoryObjects[name] = obj;
                }
                else
                {
                    _dontDestoryObjects.Add(name, obj);
                }
            }
            else
            {
                if (_loadedObjects.ContainsKey(name))
                {
                    _loadedObjects[name] = obj;
                }
                else
                {
                    _loadedObjects.Add(name, obj);
                }
            }
        }
    }

    /// <summary>
    /// The persistent cache is checked first, so a name present in both caches returns the
    /// persistent object.
    /// </summary>
    private bool GetLoadObject(string name, ref UnityEngine.Object obj)
    {
        if (_dontDestoryObjects.TryGetValue(name, out obj))
        {
            return true;
        }

        if (_loadedObjects.TryGetValue(name, out obj))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the private LoadAsset, this does not lowercase name, so cache hits depend on the
    /// caller using the same case as earlier loads; it also needs the manifest to be loaded
    /// already. Failure is reported through loadError(true) rather than ShowResLost.
    /// </summary>
    public IEnumerator LoadAssetAsync(string name, System.Action<bool> loadError, bool isDontDestory = true)
    {
        UnityEngine.Object obj = null;
        if (GetLoadObject(name, ref obj))
        {
            yield break;
        }

        U2.Debugger.LogFormatColor("red", "_bundleManifest = {0}", _bundleManifest);
        var allDependencies = _bundleManifest.GetAllDependencies(name);
        U2.Debugger.LogFormatColor("red", "allDependencies.Length = {0}", allDependencies.Length);
        // All dependency loads and the main bundle load are started before any waiting, so they
        // proceed together.
        var dependsAssetbundle = new AssetBundleCreateRequest[allDependencies.Length];
        for (var i = 0; i < allDependencies.Length; i++)
        {
            dependsAssetbundle[i] = AssetBundle.LoadFromFileAsync(BundleUtils.GetLocalFilePath(allDependencies[i]));
        }

        U2.Debugger.LogFormatColor("red", "name path = {0}", BundleUtils.GetLocalFilePath(name));
        var assetBundle = AssetBundle.LoadFromFileAsync(BundleUtils.GetLocalFilePath(name));

        for (var i = 0; i < dependsAssetbundle.Length; i++)
        {
            if (!dependsAssetbundle[i].isDone)
            {
                yield return null;
            }
        }

        if (!assetBundle.isDone)
        {
            yield return null;
        }

        // Any failure here, such as a bundle that did not open, skips caching and is reported
        // through loadError.
        try
        {
            obj = assetBundle.assetBundle.LoadAsset(name);
            for (var i = 0; i < dependsAssetbundle.Length; i++)
            {
                dependsAssetbundle[i].assetBundle.Unload(false);
            }
            assetBundle.assetBundle.Unload(false);
            SetLoadObject(name, obj, isDontDestory);
        }
        catch(Exception ex)
        {
            U2.Debugger.LogFormatColor("red", "LoadAssetAsync name = {0}, error = {1}", name, ex);
            if(loadError != null)
            {
                loadError(true);
            }
        }
    }

    public IEnumerator LoadAssetAsync(System.Action<float> loadProgress, System.Action<bool> loadError)
    {
        U2.Debugger.LogFormatColor("red", "预加AssetBundleManifest开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        var path = BundleUtils.GetLocalFilePath(BundleUtils.Platform);
        if (!File.Exists(path))
        {
            U2.Debugger.LogFormatColor("red", "Error Path = {0}", path);
            if(loadError != null)
            {
                loadError(true);
            }

            yield break;
        }

        var manifestAssetBundle = AssetBundle.LoadFromFileAsync(path);
        while (!manifestAssetBundle.isDone)
        {
            if (loadProgress != null)
            {
                // While the manifest bundle loads, the reported progress runs from 0 to 0.5.
                loadProgress(manifestAssetBundle.progress * _preLoadPercent);
            }

            yield return null;
        }

        var assetBundle = manifestAssetBundle.assetBundle;
        if (null == assetBundle)
        {
            U2.Debugger.LogFormatColor("red", "assetBundle is null, Path = {0}", path);
            if (loadError != null)
            {
                loadError(true);
            }

            yield break;
        }

        var asset = assetBundle.LoadAssetAsync("AssetBundleManifest");
        while (!asset.isDone)
        {
            if (loadProgress != null)
            {
                // Example: with the manifest bundle done (1.0) and the asset at 0.4, progress is
                // 1.0 × 0.5 + 0.4 × 0.5 = 0.7.
                loadProgress(manifestAssetBundle.progress * _preLoadPercent + asset.progress * _preLoadPercent);
            }

            yield return null;
        }

        if (loadProgress != null)
        {
            loadProgress(manifestAssetBundle.progress * _preLoadPercent + asset.progress * _preLoadPercent);
        }

        // The manifest object is kept after its bundle is unloaded with false, so dependency
        // lookups keep working.
        _bundleManifest = asset.asset as AssetBundleManifest;
        manifestAssetBundle.assetBundle.Unload(false);

        U2.Debugger.LogFormatColor("red", "预加i2languages开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        yield return StartCoroutine(LoadAssetAsync("i2languages", loadError, true));

        U2.Debugger.LogFormatColor("red", "预加GeneralNew开始时间：{0}", System.DateTime.UtcNow.ToLongTimeString());
        // GeneralNew comes from Resources, not from a bundle, and is stored under a lowercase key
        // so that LoadAsset, which lowercases names, finds it.
        SetLoadObject("GeneralNew".ToLower(), Resources.Load("Prefabs/GeneralNew"), true);
    }

    public void LoadScene(string sceneName)
    {
        try
        {
            // The bundle file name is the scene name plus .ab. The bundle stays open in
            // _sceneBundle so the scene can load from it, and it is unloaded after the level
            // finishes loading.
            _sceneBundle = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(string.Format("{0}.ab", sceneName)));
            if (null != _sceneBundle)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            }
            else
            {
                U2.Debugger.LogFormatColor("red", "error scene bundle data, sceneName = {0}", sceneName);
            }
        }
        catch (Exception ex)
        {
            U2.Debugger.LogFormatColor("red", "LoadScene sceneName = {0}, error = {1}", sceneName, ex);
            ShowResLost();
        }
    }

    /// <summary>
    /// Does nothing after a kick-out. Once BundleManager has finished, the player is told resources
    /// are lost, the local bundle folder is deleted and the flow returns to the splash; before that
    /// point, BundleManager restarts from Decompress.
    /// </summary>
    private void ShowResLost()
    {
        if (SplashMenuController.isKickOut)
        {
            return;
        }
        if (BundleManager.Instance.IsFinished)
        {
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("RESOURCE_LOST_DESC"), delegate(bool ok)
            {
                if (System.IO.Directory.Exists(BundleUtils.LocalFolder))
                {
                    BundleUtils.DeleteFolder(BundleUtils.LocalFolder);
                }

                AccountHelper.TokenErrorBackToSplash();
            }, true, true);
        }
        else
        {
            BundleManager.Instance.ChangeState(BundleState.Decompress);
        }
    }

    /// <summary>
    /// 获取Asset资源
    /// </summary>
    private UnityEngine.Object LoadAsset(string name, bool isDontDestory = true)
    {
        // Names are lowercased so cache keys and bundle names match however the caller spells
        // them.
        name = name.ToLower();
        UnityEngine.Object obj = null;
        if (GetLoadObject(name, ref obj))
        {
            return obj;
        }

        if (null == _bundleManifest)
        {
            return obj;
        }

        try
        {
            var allDependencies = _bundleManifest.GetAllDependencies(name);
            var depends = new AssetBundle[allDependencies.Length];
            for (var i = 0; i < allDependencies.Length; i++)
            {
                depends[i] = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(allDependencies[i]));
            }

            var assetbundle = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(name));
            if (assetbundle != null)
            {
                obj = assetbundle.LoadAsset(name);
                SetLoadObject(name, obj, isDontDestory);
            }
            else
            {
                ShowResLost();
            }

            // Dependencies are unloaded with false even when the main bundle failed, so no bundle
            // stays open after this call.
            for (var i = 0; i < depends.Length; i++)
            {
                if (null != depends[i])
                {
                    depends[i].Unload(false);
                }
            }

            if (null != assetbundle)
            {
                assetbundle.Unload(false);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(new Exception(string.Format("LoadAsset name = {0}, error = {1}", name, ex)));
            ShowResLost();
        }

        return obj;
    }

    public T LoadAsset<T>(string name, bool isDontDestory = true) where T : UnityEngine.Object
    {
        UnityEngine.Object obj = LoadAsset(name, isDontDestory);
        if(null == obj)
        {
            U2.Debugger.LogFormatColor("red", "null name = {0}", name);
        }
        // The cast throws InvalidCastException if the loaded object is not a T.
        return obj == null ? null : (T)obj;
    }

    private IEnumerator LoadAudioAsync(string name, Action<AudioClip> audioClip, bool isDontDestory)
    {
        var allDependencies = _bundleManifest.GetAllDependencies(name);
        var depends = new AssetBundle[allDependencies.Length];
        for (var i = 0; i < allDependencies.Length; i++)
        {
            depends[i] = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(allDependencies[i]));
        }
        var assetbundle = AssetBundle.LoadFromFile(BundleUtils.GetLocalFilePath(name));
        if (null != assetbundle)
        {
            var audio = assetbundle.LoadAsset<AudioClip>(name);
            // Waits frame by frame while the clip's data is still loading, then caches the clip
            // and passes it to the callback; when the bundle is missing, the callback is never
            // called.
            while (audio.loadState == AudioDataLoadState.Loading)
            {
                yield return null;
            }
            SetLoadObject(name, audio, isDontDestory);
            if (audioClip != null)
            {
                audioClip(audio);
            }
        }
        else
        {
            ShowResLost();
        }

        for (var i = 0; i < depends.Length; i++)
        {
            if (null != depends[i])
            {
                depends[i].Unload(false);
            }
        }

        if (null != assetbundle)
        {
            assetbundle.Unload(false);
        }
    }

    public void LoadAudio(string name, Action<AudioClip> audioClip = null, bool isDontDestory = true)
    {
        UnityEngine.Object obj = null;
        // A cache hit calls the callback at once; as with LoadAssetAsync, name is used as given
        // and is not lowercased.
        if (GetLoadObject(name, ref obj))
        {
            if (audioClip != null)
            {
                audioClip(obj as AudioClip);
            }

            return;
        }
        StartCoroutine(LoadAudioAsync(name, audioClip, isDontDestory));
    }

    public GameObject LoadPrefab(string name, bool isDontDestory = true)
    {
        // On low-memory devices a persistent request is downgraded to the level-scoped cache, so
        // the prefab is dropped on the next level load.
        if (isDontDestory && _forceReleaseCache)
        {
            isDontDestory = false;
        }

        var obj = LoadAsset(name, isDontDestory);
        if (null != obj)
        {
            // Returns a new instance of the loaded prefab, or null if it could not be loaded.
            return Instantiate(obj) as GameObject;
        }

        return null;
    }

    public GameObject LoadPrefab(string name, Vector3 postion, Quaternion rotation, bool isDontDestory = true)
    {
        if (isDontDestory && _forceReleaseCache)
        {
            isDontDestory = false;
        }

        var obj = LoadAsset(name, isDontDestory);
        if (null != obj)
        {
            return Instantiate(obj, postion, rotation) as GameObject;
        }

        return null;
    }
    #endregion
}
