// Leagues by trophies (rank): the table comes from the remote "leagues" list ({id, name, rules, trophies}), the player's rank from the economy.
using System.Collections.Generic;
using SimpleJson;

public class LeagueManager
{
    /// <summary>
    /// The constructor subscribes to the CloudPlayerPrefs and EconomyHelper events, so creating
    /// this shared instance starts both rank tracking and league table loads.
    /// </summary>
    public static LeagueManager Instance = new LeagueManager();

    public List<LeagueDef> leagues = new List<LeagueDef>();

    /// <summary>
    /// -1 means no rank change has been seen yet, and GetPreviousRank then falls back to the
    /// current rank.
    /// </summary>
    int previousRank = -1;

    public LeagueManager()
    {
        // Only the shared prefs object fills the table, both on later loads and at once below when
        // it is already there.
        CloudPlayerPrefs.OnLoaded += prefs => { if (prefs.IsShared) Load(prefs); };
        EconomyHelper.OnEconomyChanged += () =>
        {
            int rank = EconomyHelper.Rank;
            // previousRank moves only when the rank really changes, and the first change copies
            // the starting -1. With ranks 100 then 120, previousRank stays -1 after the first
            // event and becomes 100 after the second.
            if (lastRank != rank)
            {
                previousRank = lastRank;
                lastRank = rank;
            }
        };
        if (CloudPlayerPrefs.SharedInstance != null)
        {
            Load(CloudPlayerPrefs.SharedInstance);
        }
    }

    int lastRank = -1;

    void Load(CloudPlayerPrefs prefs)
    {
        List<LeagueDef> list = new List<LeagueDef>();
        JsonObject table = prefs.GetJson("leagues");
        if (table != null)
        {
            // This running index is provisional; the loop after the sort renumbers every league.
            int n = 0;
            foreach (var pair in table)
            {
                JsonObject row = pair.Value as JsonObject;
                if (row == null) continue;
                list.Add(new LeagueDef
                {
                    leagueID = row.GetString("id", pair.Key),
                    leagueNumber = n++,
                    leagueName = row.GetString("name", pair.Key),
                    leagueRules = row.GetString("rules", string.Empty),
                    requiredTrophies = row.GetInt("trophies", 0)
                });
            }
        }
        // Ascending trophies make a league's index match its order, which GetLeagueID and
        // GetNextLeague rely on.
        list.Sort((a, b) => a.requiredTrophies.CompareTo(b.requiredTrophies));
        for (int i = 0; i < list.Count; i++)
        {
            list[i].leagueNumber = i;
        }
        // A missing or empty table still yields one league that needs 0 trophies, so after any
        // Load there is at least one entry to index.
        if (list.Count == 0)
        {
            list.Add(new LeagueDef { leagueID = "0", leagueName = "LEAGUE_0", leagueRules = string.Empty });
        }
        leagues = list;
    }

    public int GetCurrentRank()
    {
        return EconomyHelper.Rank;
    }

    // The rank before the last change (the current one when it has not changed).
    public int GetPreviousRank()
    {
        return previousRank >= 0 ? previousRank : GetCurrentRank();
    }

    /// <summary>
    /// Returns the index of the last league whose requirement the rank meets. With requirements 0,
    /// 100 and 300, rank 150 gives 1, and a rank below every requirement gives 0.
    /// </summary>
    public int GetLeagueID(int rank)
    {
        int id = 0;
        for (int i = 0; i < leagues.Count; i++)
        {
            if (rank >= leagues[i].requiredTrophies)
            {
                id = i;
            }
        }
        return id;
    }

    public LeagueDef GetLeague(int rank)
    {
        return leagues[GetLeagueID(rank)];
    }

    public int GetCurrentLeagueID()
    {
        return GetLeagueID(GetCurrentRank());
    }

    public LeagueDef GetCurrentLeague()
    {
        return leagues[GetCurrentLeagueID()];
    }

    public LeagueDef GetNextLeague()
    {
        // Clamped, so in the last league the last league itself is returned.
        return leagues[System.Math.Min(GetCurrentLeagueID() + 1, leagues.Count - 1)];
    }

    public bool IsLastLeague()
    {
        return GetCurrentLeagueID() >= leagues.Count - 1;
    }
}
