// GENERATED SKELETON (game ads wrapper) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class MyAdManager : UnityEngine.MonoBehaviour
{
    public static MyAdManager Instance;
    public static event Action OnCloseInterstitial;
    public static event Action OnShowInterstitial;
    public virtual bool CanShowOffer(string a0) { return default; }
    public virtual adsVedioOffSource GetVedioChannel() { return default; }
    public virtual bool nativeInterstitialIsLoaded() { return default; }
    public virtual void RequestNativeInterstitial() { }
    public virtual void ShowInterstitial(dynamic a0, bool a1) { }
    public virtual void ShowOffer(string a0) { }
}
