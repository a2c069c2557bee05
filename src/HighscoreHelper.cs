// Time-trial highscores: the personal best per track, a cache of scores waiting to be posted (kept in CloudPlayerPrefs) and the leaderboard requests.
using System;
using System.Collections.Generic;
using SimpleJson;

public static class HighscoreHelper
{
    const string CacheKey = "postScoreCache";

    static string BestKey(string track)
    {
        return "bestTime_" + track;
    }

    // The player's best time on a track, -1 when there is none.
    public static float GetBestTime(string track)
    {
        return CloudPlayerPrefs.Instance.GetFloat(BestKey(track), -1f);
    }

    static JsonArray Cache()
    {
        JsonArray cache = null;
        string text = CloudPlayerPrefs.Instance.GetString(CacheKey, "[]");
        object parsed;
        if (SimpleJson.SimpleJson.TryDeserializeObject(text, out parsed))
        {
            cache = parsed as JsonArray;
        }
        return cache ?? new JsonArray();
    }

    static void SetCache(JsonArray cache)
    {
        CloudPlayerPrefs.Instance.SetString(CacheKey, cache.ToString());
        CloudPlayerPrefs.Instance.Save();
    }

    public static int GetPostScoreCacheCount()
    {
        return Cache().Count;
    }

    // Keeps a new personal best and posts the time with the recorded run; the callback gets the backend's reply (null when it could not be posted, the score then stays cached).
    internal static void PostScore(string track, float time, string car, Action<JsonObject> callback)
    {
        float best = GetBestTime(track);
        if (best < 0f || time < best)
        {
            CloudPlayerPrefs.Instance.SetFloat(BestKey(track), time);
        }
        CarInfo info = CarManager.Instance.GetCarByName(car);
        JsonObject score = new JsonObject
        {
            { "track", track }, { "highscore", time }, { "car", car }, { "filterdata", car },
            { "skin", info != null && info.GetSelectedSkin() != null ? info.GetSelectedSkin().uniqueID : string.Empty },
            { "country", Profile.GetProfile().root.GetString("country", string.Empty) }
        };
        // The run itself, which the leaderboard hands out as the track's ghost.
        JsonObject run = GameManager.Instance.RecordedRun();
        run["car"] = car;
        run["skin"] = score["skin"];
        score["metadata"] = run;
        JsonArray cache = Cache();
        cache.Add(score);
        SetCache(cache);
        Post(score, callback);
    }

    static void Post(JsonObject score, Action<JsonObject> callback)
    {
        Backend.Instance.Request("/highscore/post", new JsonObject { { "score", score } }, response =>
        {
            if (response.success)
            {
                JsonArray cache = Cache();
                for (int i = 0; i < cache.Count; i++)
                {
                    if (cache[i].ToString() == score.ToString())
                    {
                        cache.RemoveAt(i);
                        break;
                    }
                }
                SetCache(cache);
            }
            if (callback != null)
            {
                callback(response.success ? response.json : null);
            }
        });
    }

    // Posts the scores left over from earlier sessions.
    public static void ProcessCache()
    {
        foreach (object o in Cache())
        {
            JsonObject score = o as JsonObject;
            if (score != null)
            {
                Post(score, null);
            }
        }
    }

    public static void FetchHighscores(string fileName, string countryCode, int start, int count, string filter, Action<List<Highscore>> callback)
    {
        JsonObject body = new JsonObject { { "track", fileName }, { "country", countryCode }, { "start", start }, { "count", count }, { "filter", filter } };
        Backend.Instance.Request("/highscores", body, response => callback(Parse(response, start)));
    }

    public static void FetchFriendScores(string fileName, Action<List<Highscore>> callback, bool withMetadata)
    {
        JsonObject body = new JsonObject { { "track", fileName }, { "metadata", withMetadata } };
        Backend.Instance.Request("/highscores/friends", body, response => callback(Parse(response, 1)));
    }

    // Rows of a "highscores" reply, ranked from the row's own "rank" or from the first requested rank.
    static List<Highscore> Parse(Backend.JsonResponse response, int start)
    {
        List<Highscore> list = new List<Highscore>();
        JsonArray rows = response.success ? response.json.GetArray("highscores") : null;
        if (rows == null)
        {
            return list;
        }
        int rank = Math.Max(1, start);
        foreach (object o in rows)
        {
            JsonObject row = o as JsonObject;
            if (row == null)
            {
                continue;
            }
            Highscore score = new Highscore(row, row.GetInt("rank", rank));
            score.time = score.score;
            list.Add(score);
            rank++;
        }
        return list;
    }
}
