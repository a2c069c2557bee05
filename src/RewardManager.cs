/*
 * Defines rewards whose progress counts live in CloudPlayerPrefs under "reward" plus the name,
 * along with the prizes they grant. RewardManager listens for race finishes and adds 1 to
 * "raceWon" when the player's placement is 0. Adding by name forwards the amount to the first
 * reward with that name. When a reward's count first reaches its target, it grants its prizes and
 * raises OnRewardCompleted. It also reports full progress to the social platform if a Google Play
 * id is set and the user is signed in.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Prize
{
	public enum ValueType { INT, FLOAT, CURRENCY_SOFT, CURRENCY_HARD }
	public string key;
	public ValueType valueType;
	/// <summary>
	/// Truncated to int for INT and currency prizes.
	/// </summary>
	public float value = 1;
	[Tooltip("Increase value instead of set")]
	public bool increaseValue = true;
}

[System.Serializable]
public class MyReward
{
	public string name;
	public int requiredAmount = 1;
	public string googlePlayId;
	public string gameCenterId;
	public List<Prize> prizes = new List<Prize>();

	static System.Action<bool> aso;

	public static event System.Action<MyReward> OnRewardCompleted;

	public int Value
	{
		get{ return CloudPlayerPrefs.Instance.GetInt("reward" + name); }
		private set{ CloudPlayerPrefs.Instance.SetInt("reward" + name, value); }
	}

	string GetSocialId()
	{
		if(!string.IsNullOrEmpty(googlePlayId)){
			return googlePlayId;
		}else{
			return null;
		}
	}

	void GivePrizes()
	{
		foreach (var item in prizes){
			if(item.valueType == Prize.ValueType.CURRENCY_HARD || item.valueType == Prize.ValueType.CURRENCY_SOFT){
				// Currency prizes are only logged with their truncated amount and type. No stored
				// value changes here.
				int amount = (int)item.value;
				CurrencyManager.CurrencyType type = (item.valueType == Prize.ValueType.CURRENCY_SOFT) ? CurrencyManager.CurrencyType.SOFT : CurrencyManager.CurrencyType.HARD;
				Debug.Log("Give prize currency " + type + " for " + amount);
			}else if(item.valueType == Prize.ValueType.INT){
				int val = (int)item.value;
				// With increaseValue, the prize adds to the stored number, so 5 over a stored 10
				// gives 15. Otherwise it overwrites the stored number.
				if(item.increaseValue){
					val += CloudPlayerPrefs.Instance.GetInt(item.key);
				}
				CloudPlayerPrefs.Instance.SetInt(item.key, val);
				Debug.Log("Give prize " + item.key + " = " + val);
			}else if(item.valueType == Prize.ValueType.FLOAT){
				float val = (float)item.value;
				if(item.increaseValue){
					val += CloudPlayerPrefs.Instance.GetFloat(item.key);
				}
				CloudPlayerPrefs.Instance.SetFloat(item.key, val);
				Debug.Log("Give prize " + item.key + " = " + val.ToString("0.000"));
			}
		}
	}

	public void AddValue(int amount)
	{
		// Comparing completion before and after the add makes the payout fire only on the
		// crossing. Later adds to a completed reward grant nothing again.
		bool was = IsCompleted();
		Value +=  amount;
		if(!was && IsCompleted()){
			Debug.Log("Reward completed: " + name);
			GivePrizes();
			if(OnRewardCompleted != null){
				OnRewardCompleted(this);
			}
			var id = GetSocialId();
			if(id != null && Social.localUser.authenticated){
				Social.ReportProgress(id, 100, (bool success)=>{
					if(!success){
						Debug.LogError("Social ReportProgress() failed");
					}
				});
			}
		}
	}

	public bool IsCompleted()
	{
		// A requiredAmount below 1 is treated as 1, so completion always needs at least one point.
		return Value >= Mathf.Max(1, requiredAmount);
	}

	public float GetProgress()
	{
		// For example, Value 3 of a required 4 gives 0.75. Counts past the target clamp to 1, and
		// negative counts clamp to 0.
		return Mathf.Clamp01((float)Value / (float)Mathf.Max(1, requiredAmount));
	}
}

public class RewardManager : UnityEngine.MonoBehaviour
{

	public static RewardManager Instance;

	public List<MyReward> Rewards = new List<MyReward>();

	void Awake()
	{
		// Only the first instance becomes Instance, but every instance subscribes to race
		// finishes.
		if(Instance == null){
			Instance = this;
		}

		Race.OnPlayerFinished += OnPlayerFinished;
	}

	void OnDestroy()
	{
		Race.OnPlayerFinished -= OnPlayerFinished;
	}

	void OnPlayerFinished (ArcadeCarController car, float time)
	{
		if(car.IsPlayer() && car.player.Placement == 0){
			AddValue("raceWon", 1);
		}
	}

	public MyReward FindReward(string reward)
	{
		foreach (var item in Rewards) {
			if(item.name == reward){
				return item;
			}
		}
		return null;
	}

	public void AddValue(string name, int amount)
	{
		MyReward reward = FindReward(name);
		if(reward != null){
			reward.AddValue(amount);
		}
	}
}
