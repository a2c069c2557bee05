/*
 * Holds a paid bundle activity. Parse fills id, type, start and end times, status, a reward list
 * and a condition from server JSON. IsRewardEqualsByValue lets callers test whether any reward
 * item matches given values. OnPurchaseWithResponse turns the server's result for the bundle
 * product into an analytics upload and a popup. Release drops the parsed data and needs Parse to
 * have run first.
 */
using SimpleJson;
using System.Collections.Generic;
using U2;
using UnityEngine.Purchasing;
public class PayActivity : BaseActivity
{
    public int                  startTime;
    public int                  endTime;
    public ActivityStatus       status;
    public List<RewardData>     rewardList = null;
    public ActivityCondition    conditions;
    public PayActivity() { }

    protected override void SetActivityCacheInfo()
    {
        this.isNeedCache = true;
        this.cacheKey = ActivityUtils.Key_Activity_Pay;
        this.isRewardSate = false;
    }

    public override void Parse(JsonObject jsonObject)
    {
        this.id = jsonObject.GetInt("id", 0);
        this.type = (ActivityType)jsonObject.GetInt("type", 0);
        this.startTime = jsonObject.GetInt("st", 0);
        this.endTime = jsonObject.GetInt("et", 0);
        this.status = (ActivityStatus)jsonObject.GetInt("status", 0);
        // A fresh list is built on every Parse, so reparsing replaces earlier rewards rather than
        // appending to them.
        this.rewardList = new List<RewardData>();
        JsonArray rewardArray = jsonObject.GetArray("reward");
        foreach (JsonObject rewardJson in rewardArray)
        {
            RewardData rewardData = new RewardData();
            rewardData.Parse(rewardJson);
            this.rewardList.Add(rewardData);
        }
        // A missing openLevel or productId in the condition object defaults to 0 or an empty
        // string.
        this.conditions = new ActivityCondition();
        this.conditions.Parse(jsonObject.GetJson("condition"));
    }

    /// <summary>
    /// Collects the non-empty arguments, for example ("a", "") gives ["a"], and returns true at the
    /// first reward whose lazily loaded ItemData matches that list; returns false when there are no
    /// rewards.
    /// </summary>
    public bool IsRewardEqualsByValue(string value1, string value2="")
    {
        if (this.rewardList == null || this.rewardList.Count <= 0)
        {
            return false;
        }
        List<string> values = new List<string>();
        if(!string.IsNullOrEmpty(value1))
        {
            values.Add(value1);
        }
        if (!string.IsNullOrEmpty(value2))
        {
            values.Add(value2);
        }
        for (int i = 0; i < this.rewardList.Count; i++)
        {
             if(this.rewardList[i].ItemData.IsEqualsItemValue(values))
            {
                return true;
            }
        }
        return false;
    }

    public override void OnPurchaseWithResponse(Product product, bool success, JsonObject json)
    {
        if(!success)
        {
            return;
        }
        if(product.definition.id != ActivityUtils.Key_ProductId_Pay)
        {
            return;
        }


        // Each handled result uploads its own status code and shows a popup; results other than 1,
        // 0, -1 and -2 produce no reaction. Unlike the football activity, status is not checked
        // here.
        int result = SingletonMono<ActivityManager>.Instance.GetActivityResult(json);
        if (result == 0)
        {
            // 钻石不足
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetStatusInfocDatas(this.id, 103));
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_STATUS0"), null, true, true);
        }
        else if (result == 1)
        {
            // 获得奖励
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetStatusInfocDatas(this.id, 101));
            // Only result 1 requests fresh activity data and raises the reward event.
            SingletonMono<ActivityManager>.Instance.OnSendActivityDatasRequest(this.id);
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("EXITROOM_TITLE"), I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_STATUS1"), null, true, true);
            OnEventReward(id);
        }
        else if (result == -1)
        {
            // 活动已关闭
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetStatusInfocDatas(this.id, 104));
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_STATUS-1"), null, true, true);
        }
        else if (result == -2)
        {
            // 未预览
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.PayActivity, InfocActivity.GetStatusInfocDatas(this.id, 105));
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("PURCHASE_BONUS_STATUS-2"), null, true, true);
        }
    }

    public override void Release()
    {
        // Throws if rewardList is still null, as it is before any Parse or after an earlier
        // Release.
        this.rewardList.Clear();
        this.rewardList = null;
        this.conditions = null;
    }


}
