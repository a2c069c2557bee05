// GENERATED SKELETON (game economy) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CurrencyManager
{
    public static CurrencyManager Instance;
    public virtual bool CanPurchase(CurrencyManager.CurrencyType a0, dynamic a1) { return default; }
    public virtual dynamic GetCurrencyAmount(CurrencyManager.CurrencyType a0) { return default; }
    public virtual UnityEngine.Sprite GetCurrencyIcon(CurrencyManager.CurrencyType a0) { return default; }
    public virtual UnityEngine.Sprite GetCurrencySprite(CurrencyManager.CurrencyType a0) { return default; }
    public enum CurrencyType
    {
        HARD,
        SOFT
    }
}
