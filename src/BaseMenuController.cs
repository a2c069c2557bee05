// GENERATED SKELETON (game UI: base of menu screens) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class BaseMenuController : UnityEngine.MonoBehaviour
{
    public virtual void AnimateIn(Action a0) { }
    public virtual void AnimateOut(Action a0) { }
    public UnityEngine.GameObject contentWindow;
    public virtual void Init(Action<bool> callBack, object[] args) { }
    public string menuTitle;
    public virtual void OnBackButton() { }
    public virtual void Update() { }
}
