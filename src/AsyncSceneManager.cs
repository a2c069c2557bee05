// GENERATED SKELETON (game scenes) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AsyncSceneManager : UnityEngine.MonoBehaviour
{
    public static AsyncSceneManager Instance;
    public static event Action<string> OnSceneLoadFinished;
    public static event Action<string> OnSceneUnLoadFinished;
    public virtual void AsyncLoad(dynamic a0, AsyncSceneManager.ActionType a1) { }
    public virtual int ItemCount() { return default; }
    public enum ActionType
    {
        LOAD,
        UNLOAD
    }
}
