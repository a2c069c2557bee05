/*
 * Reports rewarded-video ad events to the native analytics uploader, one query string per event.
 * Each upload resets a shared dictionary to zeros, stamps the time and network type, writes only
 * the fields of its event kind, and joins all pairs with "&". setUpLoadStatus stores a place and
 * source so that a later upLoadStatus call can send a completion event, and clearUpLoadStatus puts
 * both back to their initial values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class InfocAdsVedio : Singleton<InfocAdsVedio>
{
    public adsVedioOffPlace _saveForUpLoad_OffPlace;
    public adsVedioOffSource _saveForUpLoad_OffStatus;
    string tableName = "skidstorm_ads_video";
    /// <summary>
    /// Both upload methods share this dictionary, and every key is rewritten on each upload, so
    /// each string carries all eight keys.
    /// </summary>
    Dictionary<string, System.Object> _AdsData = new Dictionary<string, System.Object>();
    public InfocAdsVedio()
        : base()
    {
        setDefaultData();
    }

    public void setUpLoadStatus(adsVedioOffPlace a, adsVedioOffSource b)
    {
        _saveForUpLoad_OffPlace = a;
        _saveForUpLoad_OffStatus = b;
    }

    public void upLoadStatus()
    {
        // Skips the completion event when nothing has been stored yet or when the stored source
        // has the value 0.
        if (_saveForUpLoad_OffPlace == adsVedioOffPlace.Offer_Init || _saveForUpLoad_OffStatus == 0)
        {
            return;
        }

        vedioAdsUpLoad(_saveForUpLoad_OffPlace, _saveForUpLoad_OffStatus, adsVedioOffStatus.Offer_Source_VedioSucc);
    }

    public void clearUpLoadStatus()
    {
        _saveForUpLoad_OffPlace = adsVedioOffPlace.Offer_Init;
        _saveForUpLoad_OffStatus = adsVedioOffSource.Offer_Source_Business;
    }

    void setDefaultData()
    {
        _AdsData["uptime"] = 0;
        _AdsData["network"] = 0;
        _AdsData["entrance"] = 0;
        _AdsData["entrance_action"] = 0;
        _AdsData["waiting_status"] = 0;
        _AdsData["offer_place"] = 0;
        _AdsData["offer_source"] = 0;
        _AdsData["offer_status"] = 0;
    }

    void setBasicData()
    {
        if (InfocNativeUtil.Instance == null)
        {
            return;
        }

        _AdsData["uptime"] = Utils.Timestamp();
        _AdsData["network"] = InfocNativeUtil.Instance.GetNetworkType();
    }

    public void entranceUpLoad(adsVedioEntrance nEntrance, adsVedioEntranceAction nAction)
    {
        Debug.Log("devlog : entrance nEntrance = " + nEntrance + " nAction = " + nAction);
        // Zeroing first keeps offer fields from an earlier video event out of this entrance event.
        setDefaultData();
        setBasicData();
        _AdsData["entrance"] = (int)nEntrance;
        _AdsData["entrance_action"] = (int)nAction;

        List<String> tempList = new List<String>();

        foreach (KeyValuePair<string, System.Object> item in _AdsData)
        {
            // The pairs are joined below into one string such as
            // "uptime=T&network=N&...&offer_status=0", and each value is written in its ToString
            // form.
            tempList.Add(item.Key + "=" + item.Value);
        }
        // With no native uploader the event is built and then dropped, and setBasicData has also
        // left uptime and network at 0.
        if (InfocNativeUtil.Instance == null)
        {
            return;
        }
        InfocNativeUtil.Instance.uploadInfoCData(this.tableName, string.Join("&", tempList.ToArray()));
    }

    public void vedioAdsUpLoad(adsVedioOffPlace offplace, adsVedioOffSource offsource, adsVedioOffStatus offstatus)
    {
        Debug.Log("devlog : vedio offplace = " + offplace + " offsource = " + offsource + " offstatus = " + offstatus);
        // This is the same reset as in entranceUpLoad, so entrance fields read 0 in video events.
        setDefaultData();
        setBasicData();
        _AdsData["offer_place"] = (int)offplace;
        _AdsData["offer_source"] = (int)offsource;
        _AdsData["offer_status"] = (int)offstatus;

        List<String> tempList = new List<String>();

        foreach (KeyValuePair<string, System.Object> item in _AdsData)
        {
            tempList.Add(item.Key + "=" + item.Value);
        }

        if (InfocNativeUtil.Instance == null)
        {
            return;
        }

        InfocNativeUtil.Instance.uploadInfoCData(this.tableName, string.Join("&", tempList.ToArray()));
    }

}
