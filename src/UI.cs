// GENERATED SKELETON (game HUD (UI.Instance)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UI : UnityEngine.MonoBehaviour
{
    public static bool CheckNetErrorAndShow(bool a0, string a1, string a2) { return default; }
    public static UI Instance;
    public UIBoostHelper boostHelper;
    public dynamic buttonBorder;
    public dynamic buttons;
    public bool CanShowResults;
    public virtual void EnableButtons(bool a0, float a1) { }
    public virtual void EnableHUD(bool a0, float a1) { }
    public virtual void FadeToBlack(string a0) { }
    public virtual void OnContinueButton() { }
    public event Action OnTurnLeft;
    public event Action OnTurnRight;
    public GarageCameraPositions Position;
    public dynamic restartButton;
    public dynamic ResultsMulti;
    public virtual void SetButtons(bool a0, bool a1, bool a2, bool a3) { }
    public virtual void SetTutorialText(bool a0, string a1) { }
}
