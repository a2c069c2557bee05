// The local backend's daily challenge: one track, car and target time per UTC day, picked from the game's tables, and whether today's was beaten (kept in the save).
using System;
using SimpleJson;

public class DailyChallenge : SingletonMono<DailyChallenge>
{
    static string Today()
    {
        return DateTime.UtcNow.ToString("yyyyMMdd");
    }

    // Today's challenge: a row of the remote "dailyChallenges" list ({level, car, targetTime}) by day, else a playable track and a car by day.
    JsonObject Challenge()
    {
        int day = (int)(DateTime.UtcNow - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalDays;
        CloudPlayerPrefs shared = CloudPlayerPrefs.SharedInstance;
        JsonObject table = shared != null ? shared.GetJson("dailyChallenges") : new JsonObject();
        if (table.Count > 0)
        {
            int n = 0;
            foreach (var pair in table)
            {
                if (n++ == day % table.Count && pair.Value is JsonObject)
                {
                    return (JsonObject)pair.Value;
                }
            }
        }
        if (LevelManager.Instance == null || CarManager.Instance == null)
        {
            return new JsonObject();
        }
        var scenes = LevelManager.Instance.scenes.FindAll(s => !s.hiddenLevel && !s.lockedLevel);
        var cars = CarManager.Instance.GetCarNames();
        string level = scenes.Count > 0 ? scenes[day % scenes.Count].sceneName : string.Empty;
        string car = cars.Count > 0 ? cars[day % cars.Count] : string.Empty;
        return new JsonObject
        {
            { "level", level }, { "car", car },
            { "targetTime", shared != null ? shared.GetFloat("dailyChallengeTargetTime", 90f) : 90f }
        };
    }

    public bool IsFinished()
    {
        return Singleton<NetCacheDataManager>.Instance.getDailyChallengeInfo() == Today();
    }

    // The "/challenge/daily" reply as JSON text.
    public string GetChallengeInfo()
    {
        JsonObject challenge = Challenge();
        DateTime next = DateTime.UtcNow.Date.AddDays(1);
        JsonObject info = new JsonObject
        {
            { "status", "ok" },
            { "level", challenge.GetString("level", string.Empty) },
            { "car", challenge.GetString("car", string.Empty) },
            { "targetTime", challenge.GetFloat("targetTime", 90f) },
            { "completed", IsFinished() },
            { "secondsLeft", (int)(next - DateTime.UtcNow).TotalSeconds }
        };
        return info.ToString();
    }

    // Marks today's challenge beaten when the time is within the target; false when it was already beaten or the time is too slow.
    public bool SetFinishChallenge(float time)
    {
        if (IsFinished() || time <= 0f || time > Challenge().GetFloat("targetTime", 90f))
        {
            return false;
        }
        Singleton<NetCacheDataManager>.Instance.setDailyChallengeInfo(Today());
        return true;
    }
}
