// GENERATED SKELETON (game UI popup) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UpgradePopupHelper : UnityEngine.MonoBehaviour
{
    public virtual void SetCar(string a0, int a1) { }
    public virtual void SetInfo(string a0, UnityEngine.Sprite a1, int a2) { }
}
