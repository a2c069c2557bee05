// Client side of the daily challenge: fetches today's challenge, starts its race and reports the finish time.
using System;
using SimpleJson;
using UnityEngine;

public class DailyChallengeHelper
{
    public static DailyChallengeHelper Instance = new DailyChallengeHelper();
    public static event Action OnFetchCompleted;

    public string CarName = string.Empty;
    public string LevelName = string.Empty;
    public float TargetTime;
    bool _fetched;
    public bool HasCompleted;

    DateTime _endsAt = DateTime.UtcNow;
    bool _fetching;

    DailyChallengeHelper()
    {
        Backend.OnLogin += ok => Fetch();
        Race.OnPlayerFinished += OnPlayerFinished;
    }

    // Today's challenge is fetched on first use (not in the constructor, whose listeners would still see no Instance).
    public bool FetchCompleted
    {
        get
        {
            if (!_fetched)
            {
                Fetch();
            }
            return _fetched;
        }
    }

    public bool IsDailyChallenge
    {
        get { return GameManager.GlobalSettings != null && GameManager.GlobalSettings.raceType == GameManager.RaceType.DAILYCHALLENGE; }
    }

    // Seconds to the end of today's challenge; a new one is fetched when it runs out.
    public int SecondsLeft
    {
        get
        {
            int left = (int)Math.Max(0, (_endsAt - DateTime.UtcNow).TotalSeconds);
            if (left == 0)
            {
                Fetch();
            }
            return left;
        }
    }

    void Fetch()
    {
        if (_fetching)
        {
            return;
        }
        _fetching = true;
        Backend.Instance.Command("/challenge/daily", "/challenge/daily", new JsonObject(), response =>
        {
            _fetching = false;
            if (!response.success)
            {
                return;
            }
            LevelName = response.json.GetString("level", string.Empty);
            CarName = response.json.GetString("car", string.Empty);
            TargetTime = response.json.GetFloat("targetTime", 0f);
            HasCompleted = response.json.GetBool("completed", false);
            _endsAt = DateTime.UtcNow.AddSeconds(Math.Max(1, response.json.GetInt("secondsLeft", 0)));
            _fetched = true;
            if (OnFetchCompleted != null)
            {
                OnFetchCompleted();
            }
        });
    }

    // A daily challenge race counts as failed once the player's time is over the target.
    public bool IsTimelimitExceeded(ArcadeCarController car)
    {
        if (!IsDailyChallenge || car == null || car.player == null)
        {
            return false;
        }
        return car.player.TotalTime > TargetTime;
    }

    // A rank change outside a ranked result (the disconnect penalty): kept in the save's economy, taken by the backend and announced like a ranked result.
    public void OnRankUpdate(int deltaRank)
    {
        Backend.Instance.MatchLeave(MatchmakingHelper.Instance.GameId, null);
        NetCacheDataManager cache = Singleton<NetCacheDataManager>.Instance;
        cache.readJson("rankPenalty");
        cache.setRank(Math.Max(0, Profile.GetProfile().root.GetInt("rank", 0)));
        cache.writeJson(false, "rankPenalty");
        EconomyHelper.Refresh(null);
        RankSystem.RankUpdated(deltaRank);
    }

    // Starts today's challenge race: its track with its car, one race against the clock.
    public void OpenGame()
    {
        GameManagerSettings settings = GameManager.GlobalSettings;
        settings.raceType = GameManager.RaceType.DAILYCHALLENGE;
        settings.SceneName = LevelName;
        settings.IsMultiplayer = false;
        TrackDef track = LevelManager.Instance.tracks.Find(t => t.trackName == LevelName);
        settings.LapCount = track != null ? track.lapCount : 3;
        settings.Ghosts = null;
        settings.GhostViewMode = false;
        settings.CarName = CarName;
        GameManager.currentCupTrack = null;
        LevelManager.Instance.LastPlayedSceneConfig = LevelName;
        BundleLoadManager.Instance.LoadScene(LevelName);
    }

    void OnPlayerFinished(ArcadeCarController car, float time)
    {
        if (!IsDailyChallenge || car == null || !car.IsPlayer())
        {
            return;
        }
        EconomyHelper.Send("dailychallenge", new JsonObject { { "time", time } }, response =>
        {
            if (response.success && response.json.GetJson("economy").GetBool("dailyChallengeCompleted", false))
            {
                HasCompleted = true;
                if (OnFetchCompleted != null)
                {
                    OnFetchCompleted();
                }
            }
        });
    }
}
