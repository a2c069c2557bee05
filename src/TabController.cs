// GENERATED SKELETON (game UI: tab bar base) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TabController : UnityEngine.MonoBehaviour
{
    public int currentTabIndex;
    public bool init;
    protected virtual void LateUpdate() { }
    protected virtual void OnEnable() { }
    public virtual void OnTabButton(UnityEngine.RectTransform button, int index) { }
    public virtual void SelectTabButton(int a0) { }
    public virtual void SetSelection(UnityEngine.RectTransform a0) { }
    public TabButton[] tabButtons;
}
