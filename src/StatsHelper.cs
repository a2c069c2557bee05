/*
 * Persistent singleton that listens to race, garage and rank events and records player statistics
 * in the profile and in per-car cloud keys. Event handlers read MyPlayer, CarManager and
 * GameManager when they fire, so those must exist at that point.
 */
using UnityEngine;

public delegate void StatsCallBack();
public delegate void StatsCallBack<T>(T value);

public class StatsHelper : MonoBehaviour
{
	public static StatsHelper Instance;

	private void Awake()
	{
		// Only the first instance subscribes, so the handlers run once per event.
		if(Instance == null)
		{
			Instance = this;
			Race.OnRaceEnd += OnRaceEnd;
			GarageController.OnGarageClosed += OnGarageClosed;
			RankSystem.OnRankUpdate += OnRankUpdate;
		}
	}

	private void OnRankUpdate(int deltaRank)
	{
		// A Placement of 0 counts as first place, which adds one to the profile's wins.
		if (MyPlayer.Me.Placement == 0)
		{
			Profile p = Profile.GetProfile();
			p.root["wins"] = p.root.GetInt("wins") + 1;
		}
	}

	private void OnGarageClosed()
	{
		CarInfo car = CarManager.Instance.GetSelectedCar();
		ProfileHelper.SetObject("car", car.prefabName, false);
		ProfileHelper.SetObject("skin", car.GetSelectedSkin().uniqueID, false);
		ProfileHelper.SetObject("unlockedCarCount",CarManager.Instance.GetUnlockedCarCount(), false);
	}

	private void OnDestroy()
	{
		Race.OnRaceEnd -= OnRaceEnd;
		GarageController.OnGarageClosed -= OnGarageClosed;
		RankSystem.OnRankUpdate -= OnRankUpdate;
	}

	private void OnRaceEnd()
	{
		string carName = GameManager.Instance.Settings.CarName;
		// Adds the time since the level loaded to the stored total, truncated to whole seconds.
		int timePlayed = Profile.GetProfile().profile.GetInt("timePlayed") + (int)Time.timeSinceLevelLoad;
		ProfileHelper.SetObject("timePlayed", timePlayed, false);
		StatsHelper.RecordCarTime(carName, Time.timeSinceLevelLoad);
		// A car win is recorded only for first place in a multiplayer race. Time is recorded for
		// every race.
		if (MyPlayer.Me.Placement == 0 && GameManager.GlobalSettings.IsMultiplayer)
		{
			StatsHelper.RecordCarWin(carName);
		}
	}

	public static void RecordCarTime(string car, float time)
	{
		// Keys are built per car, so each car name has its own time and win counters.
		CloudPlayerPrefs.Instance.ChangeFloat("stats_car_time_" + car, time);
	}

	public static float GetCarTime(string car)
	{
		return CloudPlayerPrefs.Instance.GetFloat("stats_car_time_" + car);
	}

	/// <summary>
	/// Record win for car
	/// </summary>
	public static void RecordCarWin(string car)
	{
		CloudPlayerPrefs.Instance.ChangeInt("stats_car_wins_" + car, 1);
	}

	public static int GetCarWins(string car)
	{
		return CloudPlayerPrefs.Instance.GetInt("stats_car_wins_" + car);
	}
}
