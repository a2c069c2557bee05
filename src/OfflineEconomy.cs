/*
 * Runs an offline economy by editing EconomyHelper.LatestResponse directly: coins, diamonds, cars,
 * XP and queued chests. Career star ratings for each track are kept in cloud prefs and reloaded
 * when non-shared prefs load. Finishing a race with a better rating queues one reward chest per
 * newly earned star. Rewards, upgrades and part unlocks are then applied to the same response
 * object.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;
using UnityEngine;

/// <summary>
/// Reads coins, diamonds and only the first entry of "parts" from a reward JSON, and keeps the JSON
/// itself so GiveChest can queue a copy.
/// </summary>
public class CareerReward
{
	public int Coins { get; private set; }
	public int Diamonds { get; private set; }
	public CarManager.CarPartDef Part { get; private set; }
	public SimpleJson.JsonObject JSON {get; private set;}

	public CareerReward( SimpleJson.JsonObject json )
	{
		this.JSON = json;
		this.Coins = json.GetInt("coins", 0);
		this.Diamonds = json.GetInt("diamonds", 0);

		SimpleJson.JsonArray jsonParts = json.GetArray("parts");
		if( jsonParts.Count > 0 )
		{
			SimpleJson.JsonObject jsonPart = (SimpleJson.JsonObject)jsonParts[0];
			Part = new CarManager.CarPartDef( jsonPart.GetString("car", ""), (CarManager.CarPart)jsonPart.GetInt("part", 0), true, false );
		}
	}
}

public class OfflineEconomy : MonoBehaviour
{
	public static OfflineEconomy Instance { get; private set; }

	private List<ObscuredInt> CareerLevelRatings = new List<ObscuredInt>(); 

	/// <summary>
	/// Only the first instance loads and subscribes; OnDestroy unsubscribes from any instance.
	/// </summary>
	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
			Load();

			CloudPlayerPrefs.OnLoaded += OnPrefsLoad;
		}
	}

	void OnDestroy()
	{
		CloudPlayerPrefs.OnLoaded -= OnPrefsLoad;
	}

	void Load()
	{
		CareerLevelRatings = CloudPlayerPrefs.Instance.GetIntList("careerRatings");
	}

	void Save()
	{
		CloudPlayerPrefs.Instance.SetIntList( "careerRatings", CareerLevelRatings );
		CloudPlayerPrefs.Instance.Save();
	}

	/// <summary>
	/// Shared prefs hold config, so only a player-prefs load refreshes the ratings.
	/// </summary>
	void OnPrefsLoad( CloudPlayerPrefs prefs )
	{
		if( !prefs.IsShared )
		{
			Load();
		}
	}

	/// <summary>
	/// Pads the list with zeros up to track, so any non-negative track can be read and then
	/// assigned in FinishCareerRace.
	/// </summary>
	public int GetLevelRating(int track)
	{
		while (CareerLevelRatings.Count <= track)
		{
			CareerLevelRatings.Add(0);
		}
		return CareerLevelRatings[track];
	}

	/// <summary>
	/// Queues rewards[i] for each star from the old rating up to the new one. Example: old 2, new 5
	/// queues rewards 2, 3 and 4 as "career_sack"; only index 0 is a "career_chest". Needs at least
	/// as many rewards as the rating, up to 6.
	/// </summary>
	public void FinishCareerRace(int track, int rating)
	{
		rating = Mathf.Clamp(rating, 0, 6);
		int levelRating = GetLevelRating(track);
		if (rating > levelRating)
		{
			List<CareerReward> rewards = GetCareerRewards(track);
			for (int i = levelRating; i < rating; i++)
			{
				GiveChest(rewards[i], i > 0 ? "career_sack" : "career_chest");
			}
			CareerLevelRatings[track] = rating;
			Save();
		}
	}

	/// <summary>
	/// Index 0 is the track's regular chest, using the last entry for tracks past the end; the
	/// special star chests follow in config order.
	/// </summary>
	public List<CareerReward> GetCareerRewards(int track)
	{
		List<ObscuredString> regularRewards = CloudPlayerPrefs.SharedInstance.GetStringList("careerChestsNew01");
		track = Mathf.Clamp(track, 0, regularRewards.Count - 1);
		List<ObscuredString> starRewards = CloudPlayerPrefs.SharedInstance.GetStringList("careerSpecialChestsNew01");
		
		ObscuredString regularReward = regularRewards[track];

		List<CareerReward> ret = new List<CareerReward>();
		ret.Add(new CareerReward(((string)regularReward).ToJson()));
		foreach (ObscuredString starReward in starRewards)
		{
			ret.Add(new CareerReward(((string)starReward).ToJson()));
		}
		return ret;
	}

	/// <summary>
	/// Clones the reward JSON so tagging the source does not change the CareerReward's own data.
	/// </summary>
	public void GiveChest(CareerReward reward, string source)
	{
		SimpleJson.JsonArray chestArray = EconomyHelper.LatestResponse.GetArray("chests");

		SimpleJson.JsonObject giveChest = reward.JSON.Clone();
		giveChest["source"] = source;
		chestArray.Add(giveChest);
		EconomyHelper.LatestResponse["chests"] = chestArray;
	}

	/// <summary>
	/// Picks a bonus type weighted by its "chance": each key is added that many times. With coins
	/// at 3 and diamonds at 1, coins fill 3 of 4 slots. A key other than coins, diamonds or part
	/// yields an empty chest.
	/// </summary>
	public void GiveBonusChest()
	{
		JsonObject chestValues = CloudPlayerPrefs.SharedInstance.GetJson("bonusChestValues");
		List<string> teases = new List<string>();
		foreach (var teasePair in chestValues)
		{
			var value = (JsonObject)teasePair.Value;
			int chance = value.GetInt("chance", 1);
			for (int i = 0; i < chance; i++)
			{
				teases.Add(teasePair.Key);
			}
		}

		string selectedBonus = teases[UnityEngine.Random.Range(0, 9999) % teases.Count];

		SimpleJson.JsonObject boostChest = new JsonObject();
		CarManager.CarPartDef partReward = selectedBonus == "part" ? CarManager.Instance.GetRandomPart() : null;
		if (selectedBonus == "coins")
		{
			// Gold
			float alpha = LeagueManager.Instance.GetCurrentLeagueID() / (float)(LeagueManager.Instance.leagues.Count - 1);

			SimpleJson.JsonObject trackObj = CloudPlayerPrefs.SharedInstance.GetJson("ChestRandomizationManager");

			SimpleJson.JsonObject goldChest = trackObj.GetJson("goldChestBoosted");
			SimpleJson.JsonObject goldChestUpgrade = trackObj.GetJson("bestGoldChestBoosted");

			int minGold = (int)Mathf.Lerp(goldChest.GetInt("goldMin", 0), goldChestUpgrade.GetInt("goldMin", 0), alpha);
			int maxGold = (int)Mathf.Lerp(goldChest.GetInt("goldMax", 0), goldChestUpgrade.GetInt("goldMax", 0), alpha);
			// Unity's integer Random.Range excludes the maximum, so +1 makes goldMax reachable.
			boostChest["coins"] = UnityEngine.Random.Range(minGold, maxGold+1);
		}
		else if (selectedBonus == "diamonds")
		{
			SimpleJson.JsonObject diamondSettings = chestValues.GetJson("diamonds");
			boostChest["diamonds"] = UnityEngine.Random.Range(diamondSettings.GetInt("min", 0), diamondSettings.GetInt("max", 0)+1);
		}
		else if (partReward != null)
		{
			SimpleJson.JsonObject part = partReward.ToJson();
			SimpleJson.JsonArray parts = new JsonArray();
			parts.Add(part);
			boostChest["parts"] = parts;
		}

		CareerReward reward = new CareerReward(boostChest);
		this.GiveChest(reward, "bonus");
	}

	/// <summary>
	/// Adds the reward's coins and diamonds and sets the part's unlock flag in the car's data.
	/// </summary>
	public void ClaimReward(CareerReward reward)
	{
		ChangeInt("coins", reward.Coins);
		ChangeInt("diamonds", reward.Diamonds);

		if (reward.Part != null)
		{
			SimpleJson.JsonObject cars = EconomyHelper.LatestResponse.GetJson("cars");
			SimpleJson.JsonObject carData = cars.GetJson(reward.Part.car);
			bool[] parts = carData.GetArray<bool>("parts");
			parts[(int)reward.Part.part] = true;
			carData["parts"] = parts;
			cars[reward.Part.car] = carData;
			EconomyHelper.LatestResponse["cars"] = cars;
		}
	}

	public void ChangeInt(string key, int amount)
	{
		int before = EconomyHelper.LatestResponse.GetInt(key, 0);
		int after = before + amount;
		EconomyHelper.LatestResponse[key] = after;
	}

	/// <summary>
	/// Advances at most one level per call, carrying the leftover XP into the new level.
	/// </summary>
	public void GiveXP(int giveXP)
	{
		ExperienceManager.ExperienceLevel exp = ExperienceManager.Instance.GetExperienceLevel();
		exp.currentExperience += giveXP;
		if (exp.currentExperience >= exp.nextLevelExperience)
		{
			exp.currentExperience -= exp.nextLevelExperience;
			exp.currentLevel++;
			exp.gainedLevel = true;
		}
		else
		{
			exp.gainedLevel = false;
		}
		exp.totalExperience += giveXP;
		exp.lastExpGiven = giveXP;
		UnityEngine.Debug.Log("give xp: " + giveXP.ToString());

		EconomyHelper.LatestResponse["xp"] = exp.ToJson();
	}

	/// <summary>
	/// Buys one upgrade if the slot is below its maximum and enough coins are held; otherwise
	/// nothing changes.
	/// </summary>
	public void UpgradeCar(string car, CarManager.CarPart slot)
	{
		CarInfo info = CarManager.Instance.GetCarByName(car);
		int myUpgrade = CarManager.Instance.GetUpgradeCount(car, (int)slot);

		// If we haven't maxed out, buy another upgrade
		int maxUpgrade = info.GetUpgradeCount(slot);
		if (myUpgrade < maxUpgrade)
		{
			int price = GetUpgradePrice(car, (int)slot, myUpgrade + 1);
			if (price <= EconomyHelper.LatestResponse.GetInt("coins", 0))
			{
				ChangeInt("coins", -price);

				SimpleJson.JsonObject cars = EconomyHelper.LatestResponse.GetJson("cars");
				SimpleJson.JsonObject carData = cars.GetJson(car);
				// Kept as a JsonArray, which GetUpgradeCount reads; a car with no upgrades yet has none.
				SimpleJson.JsonArray upgrades = carData.GetArray("upgrades");
				while (upgrades.Count <= (int)slot)
				{
					upgrades.Add(0);
				}
				upgrades[(int)slot] = myUpgrade + 1;
				carData["upgrades"] = upgrades;
				cars[car] = carData;
				EconomyHelper.LatestResponse["cars"] = cars;
			}
		}
	}

	/// <summary>
	/// Price table for each part from config; the tier index is clamped, so tiers past the end use
	/// the last price.
	/// </summary>
	public int GetUpgradePrice(string car, int part, int currentUpgrade)
	{
		SimpleJson.JsonObject carObject = CloudPlayerPrefs.SharedInstance.GetJson("cars");
		SimpleJson.JsonObject carData = (SimpleJson.JsonObject)carObject[car];
		SimpleJson.JsonArray upgradeArray = carData.GetArray("upgradePrices");
		int[] upgradeCosts = ((SimpleJson.JsonArray)upgradeArray[part]).GetIntList().ToArray();
		currentUpgrade = Mathf.Clamp(currentUpgrade, 0, upgradeCosts.Length - 1);
		return upgradeCosts[currentUpgrade];
	}

	public SimpleJson.JsonObject GetDefaultEconomy()
	{
		SimpleJson.JsonObject self = new SimpleJson.JsonObject();

		self["coins"] = CloudPlayerPrefs.SharedInstance.GetInt("start_coins", 1500);
		self["diamonds"] = CloudPlayerPrefs.SharedInstance.GetInt("start_diamonds", 25);
		
		SimpleJson.JsonObject cars = new SimpleJson.JsonObject();
		cars[CarManager.startingCar] = GetDefaultCar(CarManager.startingCar);
		self["cars"] = cars;

		return self;
	}

	/// <summary>
	/// A new car has all five parts unlocked, no upgrades and no skins.
	/// </summary>
	public SimpleJson.JsonObject GetDefaultCar(string name)
	{
		return new SimpleJson.JsonObject
		{
			{"name", name},
			{"parts", new bool[]{true, true, true, true, true}},
			{"upgrades", new int[5]},
			{"skins", new string[]{}},
		};
	}
}
