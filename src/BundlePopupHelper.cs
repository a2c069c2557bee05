// GENERATED SKELETON (game UI popup) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class BundlePopupHelper : UnityEngine.MonoBehaviour
{
    public virtual void SetInfo(string a0, string a1, string a2) { }
}
