// The daily sign-in activity: the rewards of each calendar day, today's index and whether today is still to be claimed.
using System.Collections.Generic;
using SimpleJson;

public class SignInActivity : BaseActivity
{
    public bool canReward;
    public int cellReward = 1;
    public int currentDayIndex;
    public List<RewardData> dayRewardList = new List<RewardData>();

    protected override void SetActivityCacheInfo()
    {
        isNeedCache = false;
        cacheKey = ActivityUtils.Key_Activity_SignIn;
        isRewardSate = false;
    }

    public override void Parse(JsonObject jsonObject)
    {
        id = jsonObject.GetInt("id", 0);
        type = ActivityType.SignIn;
        currentDayIndex = jsonObject.GetInt("day", 0);
        canReward = jsonObject.GetBool("canReward", (ActivityStatus)jsonObject.GetInt("status", 0) == ActivityStatus.CanReceive);
        // Each claim starts as a plain one; a watched video doubles it.
        cellReward = 1;
        dayRewardList = new List<RewardData>();
        JsonArray rewards = jsonObject.GetArray("reward") ?? new JsonArray();
        foreach (object o in rewards)
        {
            JsonObject json = o as JsonObject;
            if (json == null)
            {
                continue;
            }
            RewardData reward = new RewardData();
            reward.Parse(json);
            dayRewardList.Add(reward);
        }
    }

    public override void Release()
    {
        dayRewardList.Clear();
        canReward = false;
    }
}
