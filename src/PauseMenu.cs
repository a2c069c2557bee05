// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class PauseMenu : UnityEngine.MonoBehaviour
{
    public static bool IsOpen() { return default; }
    public static event Action OnExit;
    public static event Action OnHide;
    public static event Action OnRestart;
    public static event Action OnShow;
}
