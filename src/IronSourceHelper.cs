// Rewarded-video and offer-wall ad wrapper. The ad service is there but has no ad to give: nothing is available and every show fails.
using System;
using UnityEngine;

public class IronSourceHelper : SingletonMono<IronSourceHelper>
{
    public enum AdFormat { REWARDED_VIDEO, OFFER_WALL }
    public enum AdResult { SUCCESS, FAILED }
    public enum AdOfferResult { SUCCESS, FAILED }

    public static event Action OnShowVideo;
    public static event Action OnCloseVideo;

    public bool IsVideoAvailable()
    {
        return false;
    }

    public bool IsOfferwallAvailable()
    {
        return false;
    }

    public void ShowRewardedVideo(Action<AdResult> callback)
    {
        Debug.Log("IronSourceHelper: no rewarded video to show");
        if (callback != null)
        {
            callback(AdResult.FAILED);
        }
    }

    public void ShowOfferwall(Action<AdOfferResult> callback)
    {
        Debug.Log("IronSourceHelper: no offer wall to show");
        if (callback != null)
        {
            callback(AdOfferResult.FAILED);
        }
    }
}
