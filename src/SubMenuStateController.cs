// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SubMenuStateController : UnityEngine.MonoBehaviour
{
    public static SubMenuStateController Instance;
    public virtual bool CanOpen(SubMenuState a0) { return default; }
    public virtual void CloseSubMenu(SubMenuState a0, Action a1) { }
    public virtual void CloseSubMenu(SubMenuState a0) { }
    public virtual void OpenSubMenu(SubMenuState a0, dynamic a1, dynamic a2, dynamic a3) { }
    public virtual void OpenSubMenu(SubMenuState a0) { }
    public virtual void OpenSubMenu(SubMenuState a0, Action<dynamic> a1, dynamic a2) { }
}
