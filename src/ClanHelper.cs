// Client of the backend's clan requests; keeps the player's own clan (LatestResponse: clanId, clanName, clanTag, clanScore, clanIcon, clanSize, isPlayerInClan, members).
using System;
using SimpleJson;

/// <summary>
/// Every request goes through Send, which offers the reply to Apply before the caller's callback.
/// The member queries below read only LatestResponse, so they reflect the last reply that carried
/// the player's own clan.
/// </summary>
public static class ClanHelper
{
    /// <summary>
    /// Starts as "not in a clan" with an empty member list, so readers never meet a missing members
    /// array.
    /// </summary>
    public static JsonObject LatestResponse = Empty();
    public static event Action OnClanUpdated;

    static JsonObject Empty()
    {
        return new JsonObject { { "isPlayerInClan", false }, { "members", new JsonArray() } };
    }

    /// <summary>
    /// Gives 0 when the profile has no id; MyEntry treats 0 or less as "no entry".
    /// </summary>
    static int MyId()
    {
        return Profile.GetProfile().root.GetInt("id", 0);
    }

    // A reply that carries the player's own clan replaces LatestResponse.
    static void Apply(Backend.JsonResponse response)
    {
        // Failed replies and replies to requests that lack isPlayerInClan leave LatestResponse as
        // it was.
        if (response == null || !response.success || !response.json.ContainsKey("isPlayerInClan"))
        {
            return;
        }
        JsonObject clan = response.json;
        // A reply without members gets an empty array, keeping the rule that members is always
        // present.
        if (clan.GetArray("members") == null)
        {
            clan["members"] = new JsonArray();
        }
        // The whole object is replaced, not merged, so fields the new reply lacks are gone.
        LatestResponse = clan;
        if (OnClanUpdated != null)
        {
            OnClanUpdated();
        }
    }

    static void Send(string path, JsonObject body, Action<Backend.JsonResponse> callback)
    {
        Backend.Instance.Request(path, body, response =>
        {
            // Applying first means the caller's callback already sees the updated clan.
            Apply(response);
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    public static void Refresh(Action<Backend.JsonResponse> callback)
    {
        Send("/clan/refresh", null, callback);
    }

    public static void Create(string name, string tag, JsonObject icon, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/create", new JsonObject { { "name", name }, { "tag", tag }, { "icon", icon } }, response =>
        {
            // The backend charges the clan's price from the synced economy; the save takes the diamonds it left.
            if (response.success)
            {
                // A success reply without "diamonds" sets the balance to 0. The save is written
                // before the economy refresh starts.
                Singleton<NetCacheDataManager>.Instance.setDiamond(response.json.GetInt("diamonds", 0));
                Singleton<NetCacheDataManager>.Instance.writeJson(false, "ClanCreate");
                EconomyHelper.Refresh(null);
            }
            if (callback != null)
            {
                callback(response);
            }
        });
    }

    public static void Join(int clanId, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/join", new JsonObject { { "clanId", clanId } }, callback);
    }

    public static void Leave(Action<Backend.JsonResponse> callback)
    {
        // The clanId comes from the stored clan and is 0 when none is stored; the same holds for
        // kicking and permissions.
        Send("/clan/leave", new JsonObject { { "clanId", LatestResponse.GetInt("clanId", 0) } }, callback);
    }

    public static void KickPlayer(int playerId, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/kick", new JsonObject { { "clanId", LatestResponse.GetInt("clanId", 0) }, { "player", playerId } }, callback);
    }

    public static void SetPlayerPermissions(int playerId, int permissions, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/permissions", new JsonObject { { "clanId", LatestResponse.GetInt("clanId", 0) }, { "player", playerId }, { "permissions", permissions } }, callback);
    }

    // A clan's profile with its "players".
    public static void ListPlayers(int clanId, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/players", new JsonObject { { "clanId", clanId } }, callback);
    }

    public static void SearchClan(string name, int startRank, int count, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/search", new JsonObject { { "name", name }, { "start", startRank }, { "count", count } }, callback);
    }

    // Clans around the given trophy count.
    public static void SearchClanRank(int rank, int count, Action<Backend.JsonResponse> callback)
    {
        Send("/clan/searchRank", new JsonObject { { "rank", rank }, { "count", count } }, callback);
    }

    /// <summary>
    /// Finds this player's entry in members by "player" id, whether pending or accepted.
    /// </summary>
    static JsonObject MyEntry()
    {
        int me = MyId();
        JsonArray members = LatestResponse.GetArray("members");
        if (me <= 0 || members == null)
        {
            return null;
        }
        foreach (object o in members)
        {
            JsonObject member = o as JsonObject;
            if (member != null && member.GetInt("player", 0) == me)
            {
                return member;
            }
        }
        return null;
    }

    // The player's level in the clan: 0 for a pending request, 3 for a member, 10 for the leader.
    public static int GetPlayerPermission()
    {
        JsonObject me = MyEntry();
        return me != null ? me.GetInt("permissions", 0) : 0;
    }

    public static bool IsPlayerInClan()
    {
        // Needs both the flag and a permission above 0, so a player with only a pending request
        // counts as outside the clan.
        return LatestResponse.GetBool("isPlayerInClan", false) && GetPlayerPermission() > 0;
    }

    /// <summary>
    /// Only accepted members count; a pending request, or a playerId of 0 or less, gives false.
    /// </summary>
    public static bool IsPlayerInMyClan(int playerId)
    {
        JsonArray members = LatestResponse.GetArray("members");
        if (playerId <= 0 || members == null)
        {
            return false;
        }
        foreach (object o in members)
        {
            JsonObject member = o as JsonObject;
            if (member != null && member.GetInt("player", 0) == playerId && member.GetInt("permissions", 0) > 0)
            {
                return true;
            }
        }
        return false;
    }

    // Accepted members; entries with permissions 0 are join requests.
    public static int GetMemberCount()
    {
        int count = 0;
        JsonArray members = LatestResponse.GetArray("members");
        if (members != null)
        {
            foreach (object o in members)
            {
                JsonObject member = o as JsonObject;
                if (member != null && member.GetInt("permissions", 0) > 0)
                {
                    count++;
                }
            }
        }
        return count;
    }
}
