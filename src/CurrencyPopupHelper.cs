// GENERATED SKELETON (game UI popup) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CurrencyPopupHelper : UnityEngine.MonoBehaviour
{
    public virtual void SetInfo(string a0, string a1, CurrencyManager.CurrencyType a2) { }
}
