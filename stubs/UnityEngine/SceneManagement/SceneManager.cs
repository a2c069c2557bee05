// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes (of the build, or of a loaded scene bundle) are built by the Player's SceneFactory; loads finish at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        internal class Data { public int handle; public string name; public int buildIndex; public bool loaded; }
        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<int, Data> all = new Dictionary<int, Data>();
        static readonly List<Data> loaded = new List<Data>();
        static Data active, loading;
        static int nextHandle = 1;

        // Set by the Player: builds the objects of the named scene; build index -> scene name.
        public static Action<string> SceneFactory;
        public static string[] BuildScenes = new string[0];

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static Data Get(int handle)
        {
            if (handle == DontDestroyHandle) return new Data { handle = handle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            Data d;
            return all.TryGetValue(handle, out d) ? d : null;
        }

        internal static int HandleForNewObject()
        {
            if (loading != null) return loading.handle;
            if (active == null)
            {
                active = NewScene(BuildScenes.Length > 0 ? BuildScenes[0] : "Untitled");
                active.loaded = true;
            }
            return active.handle;
        }

        static Data NewScene(string name)
        {
            var d = new Data { handle = nextHandle++, name = name, buildIndex = Array.IndexOf(BuildScenes, name) };
            all[d.handle] = d;
            loaded.Add(d);
            return d;
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index].handle); }
        public static Scene GetActiveScene() { HandleForNewObject(); return new Scene(active.handle); }
        public static Scene GetSceneByName(string name)
        {
            foreach (Data d in loaded) if (d.name == name) return new Scene(d.handle);
            return new Scene(0);
        }
        public static bool SetActiveScene(Scene scene)
        {
            Data d = Get(scene.handle);
            if (d == null || !d.loaded || d.handle == DontDestroyHandle) return false;
            if (d != active) ChangeActive(d);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            new AsyncOperation(() => { DoLoad(sceneName, mode); return true; });
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = null;
            op = new AsyncOperation(() =>
            {
                // Progress jumps to 0.9 on the first call of this callback, so the load waits only
                // on allowSceneActivation and not on any real loading time as in Unity.
                if (op.progress < 0.9f) { op.progress = 0.9f; return false; }
                if (!op.allowSceneActivation) return false;
                DoLoad(sceneName, mode);
                return true;
            });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Data d = Get(scene.handle);
            // Unlike Unity, which refuses to unload the last loaded scene, this stub unloads it
            // and leaves no active scene until GetActiveScene or a new object creates one.
            if (d == null || !d.loaded || d.handle == DontDestroyHandle) { Debug.LogError("Scene to unload is invalid"); return null; }
            return new AsyncOperation(() => { Unload(d, false); return true; });
        }

        static string NameOf(int index)
        {
            if (index >= 0 && index < BuildScenes.Length) return BuildScenes[index];
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build settings");
            return null;
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (name == null) return;
            // While BuildScenes is empty any name loads, whereas Unity logs an error for a scene
            // that is not in the build settings.
            if (BuildScenes.Length > 0 && Array.IndexOf(BuildScenes, name) < 0 && !AssetBundle.HasScene(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (Data old in loaded.ToArray()) Unload(old, true);
            Data d = NewScene(name);
            Data outer = loading;
            loading = d;
            try
            {
                if (SceneFactory != null) SceneFactory(name);
                else Debug.LogError("No scene factory: scene '" + name + "' is empty");
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { loading = outer; }
            d.loaded = true;
            if (mode == LoadSceneMode.Single || active == null)
            {
                Time.LevelLoaded();
                ChangeActive(d);
            }
            Fire(() => { if (sceneLoaded != null) sceneLoaded(new Scene(d.handle), mode); });
        }

        static void Unload(Data d, bool keepActive)
        {
            foreach (GameObject go in new Scene(d.handle).GetRootGameObjects()) Engine.DestroyNow(go);
            loaded.Remove(d);
            d.loaded = false;
            Fire(() => { if (sceneUnloaded != null) sceneUnloaded(new Scene(d.handle)); });
            if (active == d && !keepActive)
            {
                if (loaded.Count > 0) ChangeActive(loaded[0]);
                else active = null;
            }
        }

        static void ChangeActive(Data d)
        {
            Scene old = new Scene(active != null ? active.handle : 0);
            active = d;
            Fire(() => { if (activeSceneChanged != null) activeSceneChanged(old, new Scene(d.handle)); });
        }

        static void Fire(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            all.Clear();
            loaded.Clear();
            active = loading = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
