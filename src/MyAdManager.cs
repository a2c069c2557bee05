// Interstitial and offer ad wrapper. The ad service is there but has no ad to give: nothing loads, nothing is shown.
using System;
using UnityEngine;

public class MyAdManager : SingletonMono<MyAdManager>
{
    public static event Action OnShowInterstitial;
    public static event Action OnCloseInterstitial;

    public void RequestNativeInterstitial()
    {
        Debug.Log("MyAdManager: interstitial requested, none available");
    }

    public bool nativeInterstitialIsLoaded()
    {
        return false;
    }

    public void ShowInterstitial(string placement, bool force)
    {
        Debug.Log("MyAdManager: no interstitial to show");
    }

    public bool CanShowOffer(string offer)
    {
        return false;
    }

    public void ShowOffer(string offer)
    {
        Debug.Log("MyAdManager: no offer to show for " + offer);
    }

    // The channel a video would come from; none was ever served.
    public adsVedioOffSource GetVedioChannel()
    {
        return adsVedioOffSource.Offer_Source_Init;
    }
}
