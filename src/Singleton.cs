// Persistent object of the init scene: scene names, a shared action handler, and the start of the scene chain (load splash, then unload init). Also the plain C# lazy singleton Singleton<T>.
using UnityEngine;

public class Singleton : ActionBehaviour
{
    public static string initScene = "init";
    public static string splashScene = "splash";
    public static string mainmenuScene = "mainmenu";

    public static Singleton Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The splash is loaded first so its controller listens before init is gone.
        AsyncSceneManager.Instance.AsyncLoad(splashScene, AsyncSceneManager.ActionType.LOAD);
        AsyncSceneManager.Instance.AsyncLoad(initScene, AsyncSceneManager.ActionType.UNLOAD);
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}

public class Singleton<T> where T : class, new()
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
                var s = _instance as Singleton<T>;
                if (s != null) s.OnSingletonInit();
            }
            return _instance;
        }
    }

    public virtual void OnSingletonInit() { }
}
