// GENERATED SKELETON (game activities) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ActivityManager : UnityEngine.MonoBehaviour
{
    public static ActivityManager Instance;
    public static event Action OnRefresh;
    public static event Action<int> OnReward;
    public virtual TM1 GetActivityInfoByType<TM1>(ActivityType a0) { return default; }
    public virtual int GetActivityResult(SimpleJson.JsonObject a0) { return default; }
    public virtual ActivityType GetShowActivity() { return default; }
    public virtual bool IsCanDealPurchase(UnityEngine.Purchasing.Product a0) { return default; }
    public virtual bool IsSpecialOfferShow() { return default; }
    public virtual bool IsSpecialOfferTips() { return default; }
    public virtual void OnCallReward(int a0) { }
    public virtual void OnSendActivityDatasRequest(int a0) { }
    public virtual void OnSendActivityRewardRequest(object[] a0) { }
}
