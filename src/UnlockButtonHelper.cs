// GENERATED SKELETON (game UI) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UnlockButtonHelper : UnityEngine.MonoBehaviour
{
    public int cost;
    public CurrencyManager.CurrencyType currencyType;
    public UnityEngine.UI.Image icon;
    public CarManager.CarPart partType;
    public virtual void Set(bool a0, int a1) { }
}
