// GENERATED SKELETON (game wrapper around IronSource ads) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class IronSourceHelper : UnityEngine.MonoBehaviour
{
    public static IronSourceHelper Instance;
    public static event Action OnCloseVideo;
    public static event Action OnShowVideo;
    public virtual bool IsOfferwallAvailable() { return default; }
    public virtual bool IsVideoAvailable() { return default; }
    public virtual void ShowOfferwall(Action<IronSourceHelper.AdOfferResult> a0) { }
    public virtual void ShowRewardedVideo(Action<IronSourceHelper.AdResult> a0) { }
    public enum AdFormat
    {
        OFFER_WALL,
        REWARDED_VIDEO
    }
    
    public enum AdOfferResult
    {
        SUCCESS
    }
    
    public enum AdResult
    {
        SUCCESS
    }
}
