/*
 * Holds one activity record. Parse fills it from a JSON object, and WriteToJson writes it back
 * under the same keys ("id", "type", "st", "et", "status", "reward", "condition"). Clone takes the
 * field values of another instance.
 */
using System.Collections.Generic;
using U2;

[System.Serializable]
public class ActivityInfo
{
	public int id;

	public ActivityType type;

	public int startTime;

	public int endTime;

	public ActivityStatus status;

	public List<RewardData> rewardList;

	public ActivityCondition conditions;

	/// <summary>
	/// Returns false when rewardList is null or empty. Null or empty arguments are left out of the
	/// list given to each reward's IsEqualsItemValue, and the first matching reward returns true.
	/// </summary>
	public bool IsRewardEqualsByValue(string value1, string value2 = "")
	{
		if (rewardList == null || rewardList.Count <= 0)
		{
			return false;
		}
		List<string> list = new List<string>();
		if (!string.IsNullOrEmpty(value1))
		{
			list.Add(value1);
		}
		if (!string.IsNullOrEmpty(value2))
		{
			list.Add(value2);
		}
		for (int i = 0; i < rewardList.Count; i++)
		{
			if (rewardList[i].ItemData.IsEqualsItemValue(list))
			{
				return true;
			}
		}
		return false;
	}

	public void Parse(SimpleJson.JsonObject activity)
	{
		id = activity.GetInt("id", 0);
		type = (ActivityType)activity.GetInt("type", 0);
		startTime = activity.GetInt("st", 0);
		endTime = activity.GetInt("et", 0);
		status = (ActivityStatus)activity.GetInt("status", 0);
		// Parse always replaces rewardList with a new list built from the "reward" array, one
		// RewardData per entry.
		rewardList = new List<RewardData>();
		SimpleJson.JsonArray array = activity.GetArray("reward");
		foreach (SimpleJson.JsonObject kvp in array)
		{
			RewardData rewardData = new RewardData();
			rewardData.Parse(kvp);
			rewardList.Add(rewardData);
		}
		conditions = new ActivityCondition();
		conditions.Parse(activity.GetJson("condition"));
		Debugger.LogFormatColor("yellow", "解析活动数据:: {0}", activity.ToString());
	}

	public void Clone(ActivityInfo activityInfo)
	{
		id = activityInfo.id;
		type = activityInfo.type;
		startTime = activityInfo.startTime;
		endTime = activityInfo.endTime;
		status = activityInfo.status;
		// Both instances share the same list object after this, so adding or removing rewards
		// through either one shows in the other.
		rewardList = activityInfo.rewardList;
		conditions = activityInfo.conditions;
		Debugger.LogFormatColor("yellow", "刷新已有活动数据:: id = {0}, type = {1}, status = {2}", id, type, System.Enum.Parse(typeof(ActivityStatus), status.ToString()));
	}

	public SimpleJson.JsonObject WriteToJson()
	{
		SimpleJson.JsonObject jsonObject = new SimpleJson.JsonObject();
		jsonObject.Add("id", id);
		jsonObject.Add("type", (int)type);
		jsonObject.Add("st", startTime);
		jsonObject.Add("et", endTime);
		jsonObject.Add("status", (int)status);
		SimpleJson.JsonArray jsonArray = new SimpleJson.JsonArray();
		// rewardList and conditions must already be set, for example by Parse or Clone, before
		// this is called.
		for (int i = 0; i < rewardList.Count; i++)
		{
			jsonArray.Add(rewardList[i].WriteToJson());
		}
		jsonObject.Add("reward", jsonArray);
		SimpleJson.JsonObject value = conditions.WriteToJson();
		jsonObject.Add("condition", value);
		return jsonObject;
	}
}
