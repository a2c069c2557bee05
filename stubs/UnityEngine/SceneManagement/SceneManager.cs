// GENERATED SKELETON (UnityEngine.CoreModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.SceneManagement
{
    public partial class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene> activeSceneChanged;
        public static UnityEngine.SceneManagement.Scene GetActiveScene() { return default; }
        public static void LoadScene(string sceneName) { }
        public static event UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> sceneLoaded;
    }
}

