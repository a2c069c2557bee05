// GENERATED SKELETON (game: type of UI.boostHelper (synthetic name - the real type name is not visible in the sources)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UIBoostHelper : UnityEngine.MonoBehaviour
{
    public dynamic bar1;
    public dynamic bar1Ready;
    public dynamic bar2;
    public dynamic bar2Ready;
    public dynamic bar3;
    public dynamic bar3Ready;
    public event Action<float, bool> nitrogenCollectionCallback;
    public virtual void SetValue(float a0) { }
}
