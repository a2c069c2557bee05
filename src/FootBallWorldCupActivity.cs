/*
 * Holds the football world cup activity, which unlocks one car when its store product is bought.
 * Parse turns the server's relative openTimeStamp into an absolute timestamp, which GetTimeSpan
 * hands to TimeUtils. On a successful purchase of the matching product while the activity is not
 * finished, the server result decides the outcome. One outcome unlocks the car, closes its menu
 * and refreshes activity data; the other logs the failure and shows a purchase-failed popup.
 */
using SimpleJson;
using System;
using U2;
using UnityEngine.Purchasing;

public class FootBallWorldCupActivity : BaseActivity
{
    public int              openTimeStamp = 0;
    public ActivityStatus   status;

    private long            _timeStamp = 0;
    public TimeSpan GetTimeSpan()
    {
        return TimeUtils.GetTimeSpan(this._timeStamp);
    }

    protected override void SetActivityCacheInfo()
    {
        this.isNeedCache = true;
        this.cacheKey = ActivityUtils.Key_Activity_FootBallWorldCup;
        this.isRewardSate = false;
    }

    public override void Parse(JsonObject jsonObject)
    {
        this.id = jsonObject.GetInt("id", 0);
        this.type = ActivityType.FootBallWorldCup;
        this.openTimeStamp = jsonObject.GetInt("openTimeStamp", 0);
        this.status = (ActivityStatus)jsonObject.GetInt("status", 0);
        // openTimeStamp is read as seconds from now: a value of 3600 parsed at 12:00 UTC stores
        // the stamp for 13:00 UTC, so the stored time depends on when Parse runs.
        this._timeStamp = TimeUtils.GetUtcTimeStamp(System.DateTime.UtcNow.AddSeconds(openTimeStamp));
    }

    public override bool IsCanDealPurchase(Product product)
    {
        if (product.definition.id == ActivityUtils.Key_ProductId_FootBall_AE86)
        {
            return true;
        }
        return false;
    }

    public override void OnPurchaseWithResponse(Product product, bool success, JsonObject json)
    {
        if (!success)
        {
            return;
        }
        if (product.definition.id != ActivityUtils.Key_ProductId_FootBall_AE86)
        {
            return;
        }
        if (this.status == ActivityStatus.Finished)
        {
            return;
        }

        // This is set before the server result is checked, so it stays true even when the else
        // branch reports a failure.
        this.isRewardSate = true;

        int result = SingletonMono<ActivityManager>.Instance.GetActivityResult(json);
        if (result == 1)
        {
            // 获得奖励
            CarInfo carInfo = CarManager.Instance.GetCarByName(ActivityUtils.FootBallWorldCup_CarName);

            if (carInfo != null)
            {
                CarManager.Instance._bIsShowFirstCarBuild = true;
                CarManager.Instance.SetUnlockedCarID(CarManager.Instance.GetCarIdByCar(carInfo));
                CarManager.Instance.CheckForUnlock();
                SubMenuStateController.Instance.CloseSubMenu(SubMenuState.FOOTBALL_WORLDCUP, null);
                SingletonMono<ActivityManager>.Instance.OnSendActivityDatasRequest(this.id);
            }

            // Raised for result 1 whether or not the car was found.
            OnEventReward(id);
        }
        else
        {
            Singleton<InfocManager>.Instance.InfocUpLoad(InfocType.FootBallWorldCup, InfocActivity.GetStatusInfocDatas(this.id, 302));
            PopupController.Instance.ShowPlainText(I2.Loc.ScriptLocalization.Get("ERROR"), I2.Loc.ScriptLocalization.Get("PURCHASE_FAILED"), null, true, true);
        }
    }

    public override void Release()
    {
    }

}
