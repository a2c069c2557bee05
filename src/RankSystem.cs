// Race results that change the player's standing: the ranked (league) trophy result from the backend and the time-trial highscore posting.
using System;
using SimpleJson;
using UnityEngine;

public class RankSystem
{
    public static RankSystem Instance = new RankSystem();
    public static event Action OnHighscorePosted;
    public static event Action<bool, int> OnPlacementConfirmed;
    public static event Action<int> OnRankUpdate;

    public bool IsNewLocalRecord;
    public bool IsNewWorldRecord;
    public bool RankReceived;

    RankSystem()
    {
        Race.OnRaceStart += OnRaceStart;
        Race.OnResetGame += OnRaceStart;
        Race.OnPlayerFinished += OnPlayerFinished;
        Race.OnRaceEnd += OnRaceEnd;
        MyPlayer.OnMetadataChanged += OnMetadataChanged;
    }

    // A league race found by matchmaking.
    public bool IsRankedGame
    {
        get { return GameManager.GlobalSettings.IsMultiplayer && GameManager.GlobalSettings.raceType == GameManager.RaceType.RACINGLEAGUE; }
    }

    void OnRaceStart()
    {
        RankReceived = false;
        IsNewLocalRecord = false;
        IsNewWorldRecord = false;
    }

    // The standings of a ranked race (each racer's id and time) go to the backend, which changes the
    // players' ranks; the local player's change comes back and is its "deltaRank".
    void OnRaceEnd()
    {
        if (!IsRankedGame || RankReceived)
        {
            return;
        }
        JsonArray results = new JsonArray();
        foreach (ResultsHelper.Item item in ResultsHelper.Instance.Results)
        {
            results.Add(new JsonObject { { "id", item.ID }, { "time", item.TotalTime } });
        }
        Backend.Instance.MatchResult(MatchmakingHelper.Instance.GameId, results, reply =>
        {
            if (!reply.success || RankReceived)
            {
                return;
            }
            MyPlayer.Me.DeltaRank = reply.json.GetInt("deltaRank", 0);
            // A change of 0 is no change of the metadata.
            if (!RankReceived)
            {
                ApplyDeltaRank(MyPlayer.Me);
            }
        });
    }

    // The local player's trophy change ("deltaRank") is kept in the save.
    void OnMetadataChanged(MyPlayer player, string key)
    {
        if (key != "deltaRank" || !player.IsMe || !IsRankedGame || RankReceived)
        {
            return;
        }
        ApplyDeltaRank(player);
    }

    void ApplyDeltaRank(MyPlayer player)
    {
        RankReceived = true;
        int delta = player.DeltaRank;
        NetCacheDataManager cache = Singleton<NetCacheDataManager>.Instance;
        cache.readJson("rankResult");
        int rank = Math.Max(0, cache.getRank() + delta);
        cache.setRank(rank);
        cache.writeJson(false, "rankResult");
        Profile.GetProfile().root["rank"] = rank;
        EconomyHelper.Refresh(null);
        RankUpdated(delta);
        if (OnPlacementConfirmed != null)
        {
            OnPlacementConfirmed(player.IsFinished, player.Placement);
        }
    }

    internal static void RankUpdated(int delta)
    {
        if (OnRankUpdate != null)
        {
            OnRankUpdate(delta);
        }
    }

    void OnPlayerFinished(ArcadeCarController car, float time)
    {
        if (car == null || !car.IsPlayer() || GameManager.GlobalSettings.raceType != GameManager.RaceType.TIMETRIAL || GameManager.GlobalSettings.GhostViewMode)
        {
            return;
        }
        string track = GameManager.GlobalSettings.SceneName;
        HighscoreHelper.PostScore(track, time, GameManager.GlobalSettings.CarName, reply =>
        {
            if (reply != null)
            {
                IsNewWorldRecord = reply.GetBool("isWorldRecord", false);
                IsNewLocalRecord = reply.GetBool("isLocalRecord", false);
            }
            if (OnHighscorePosted != null)
            {
                OnHighscorePosted();
            }
        });
    }
}
