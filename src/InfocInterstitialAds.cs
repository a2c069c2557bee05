/*
 * Builds one interstitial-ad report as key=value pairs joined by "&" and hands it to
 * InfocNativeUtil for upload to a fixed table. Each call to interstitialAdsUpLoad resets the
 * shared dictionary to zeros, stamps time and network, then writes the source and status enum
 * values as ints.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Interstitial Ads
/// </summary>
public class InfocInterstitialAds : Singleton<InfocInterstitialAds> {

    private Dictionary<string, object> _AdsData = new Dictionary<string, object>();

    private string tableName = "skidstorm_ads_interstitial";

    public InfocInterstitialAds() :base(){
        this.setDefaultData ();
    }

    #region private Function
    private void setDefaultData(){
        
        _AdsData ["uptime"] = 0;
        _AdsData ["network"] =  0;

        _AdsData ["offer_source"] = 0;
        _AdsData ["offer_status"] = 0;
    }

    /// <summary>
    /// Sets the basic data.
    /// </summary>
    private void setBasicData(){
        if (InfocNativeUtil.Instance == null) {
            return;
        }
        _AdsData ["uptime"] = Utils.Timestamp ();
        _AdsData ["network"] = InfocNativeUtil.Instance.GetNetworkType ();
    }
    #endregion private Function

    #region Singleton Function
    /// <summary>
    /// Fields are reset before each report so values from an earlier call never carry over; without
    /// the native helper, uptime and network stay 0 and nothing is sent.
    /// </summary>
    public void interstitialAdsUpLoad(AdsInterstSource nOffSource, AdsInterstStatus nOffStatus){
        this.setDefaultData ();
        this.setBasicData ();
        // Enum values go out as their integer values, so a member with value 2 is sent as
        // offer_source=2.
        _AdsData ["offer_source"]= ((int)nOffSource);
        _AdsData ["offer_status"]= ((int)nOffStatus);

        List<string> keyvalues = new List<string> ();
        foreach (KeyValuePair<string, object> kvp in _AdsData) {
            keyvalues.Add (kvp.Key + "=" + kvp.Value);
        }

        if (InfocNativeUtil.Instance == null) {
            return;
        }
        InfocNativeUtil.Instance.uploadInfoCData (tableName, string.Join ("&", keyvalues.ToArray ()));

    }

    #endregion Singleton Function
}
