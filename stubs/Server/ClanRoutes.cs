// Stand-in for the backend's clan requests: create (charging the shared config's newClanDiamonds from the synced
// economy), search and rank lists, a clan's profile, join requests, accept (permissions), refuse or kick, leave.
// A clan's members carry their permissions: 0 a request to join, 3 a member, 10 the leader.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        const int ClanSize = 50;
        const int Leader = 10;

        Reply Clan(string path, JsonObject me, JsonObject req)
        {
            int myId = (int)me["id"];
            var clan = ClanOf(myId);
            var mine = clan == null ? null : Entry(clan, myId);
            bool member = mine != null && Num(mine["permissions"]) > 0;
            switch (path)
            {
                case "/clan/refresh":
                    return Reply.Json(Ok(Own(myId)));
                case "/clan/create":
                    {
                        string name = ((string)req["name"] ?? "").Trim(), tag = ((string)req["tag"] ?? "").Trim();
                        if (member) return Reply.Error("already in a clan");
                        if (_accounts.Clans.Any(c => string.Equals((string)c["name"], name, StringComparison.OrdinalIgnoreCase)
                            || string.Equals((string)c["tag"], tag, StringComparison.OrdinalIgnoreCase)))
                            return Reply.Json(new JsonObject { ["status"] = "error", ["message"] = "ER_DUP_ENTRY" });
                        var economy = me["player"]["economy"].AsObject();
                        int price = (int)Num(_files.Load("shared.json")["newClanDiamonds"]), diamonds = (int)Num(economy["diamonds"]);
                        if (diamonds < price) return Reply.Error("not enough diamonds");
                        economy["diamonds"] = diamonds - price;
                        if (clan != null) Remove(clan, myId);
                        _accounts.Clans.Add(new JsonObject
                        {
                            ["id"] = _accounts.NextClanId(), ["name"] = name, ["tag"] = tag, ["icon"] = req["icon"]?.DeepClone() ?? new JsonObject(),
                            ["clanSize"] = ClanSize, ["members"] = new JsonArray(NewEntry(myId, Leader)),
                        });
                        var own = Own(myId);
                        own["diamonds"] = diamonds - price;
                        return Reply.Json(Ok(own));
                    }
                case "/clan/players":
                    {
                        var c = ById(req["clanId"]);
                        return c == null ? Reply.Error("no such clan") : Reply.Json(Ok(Profile(c)));
                    }
                case "/clan/search":
                    {
                        var ranked = Ranked();
                        int start = Math.Max(0, (int)Num(req["start"])), count = req["count"] != null ? (int)Num(req["count"]) : 50;
                        string name = (string)req["name"] ?? "";
                        var reply = new JsonObject();
                        // A name search shows the rank list from the first clan whose name or tag holds the text.
                        if (name != "")
                        {
                            start = ranked.FindIndex(c => ((string)c["name"]).Contains(name, StringComparison.OrdinalIgnoreCase)
                                || ((string)c["tag"]).Contains(name, StringComparison.OrdinalIgnoreCase));
                            if (start < 0) return Reply.Json(Ok(new JsonObject { ["clans"] = new JsonArray() }));
                            reply["searchedRank"] = start;
                        }
                        return Reply.Json(Ok(Page(ranked, start, count, reply)));
                    }
                case "/clan/searchRank":
                    {
                        // The rank list around where a clan of the player's trophies would stand.
                        var ranked = Ranked();
                        int count = req["count"] != null ? (int)Num(req["count"]) : 50;
                        int at = ranked.FindIndex(c => Score(c) <= Num(req["rank"]));
                        return Reply.Json(Ok(Page(ranked, Math.Max(0, (at < 0 ? ranked.Count : at) - count / 2), count, new JsonObject())));
                    }
                case "/clan/join":
                    {
                        var target = ById(req["clanId"]);
                        if (target == null) return Reply.Error("no such clan");
                        if (member) return Reply.Error("already in a clan");
                        if (clan != target)
                        {
                            if (clan != null) Remove(clan, myId);
                            target["members"].AsArray().Add(NewEntry(myId, 0));
                        }
                        return Reply.Json(Ok(Own(myId)));
                    }
                case "/clan/leave":
                    if (!member) return Reply.Error("not in a clan");
                    Remove(clan, myId);
                    return Reply.Json(Ok(Own(myId)));
                case "/clan/permissions":
                case "/clan/kick":
                    {
                        int player = (int)Num(req["player"]);
                        var entry = clan == null ? null : Entry(clan, player);
                        if (!member || Num(mine["permissions"]) < Leader || (int)Num(req["clanId"]) != (int)clan["id"]) return Reply.Error("not the clan's leader");
                        if (entry == null || player == myId) return Reply.Error("no such member");
                        if (path == "/clan/kick") Remove(clan, player);
                        else
                        {
                            int permissions = (int)Num(req["permissions"]);
                            if (Num(entry["permissions"]) <= 0 && permissions > 0 && Members(clan).Count() >= ClanSize) return Reply.Error("the clan is full");
                            entry["permissions"] = permissions;
                        }
                        return Reply.Json(Ok(Own(myId)));
                    }
            }
            return Reply.Error("unknown route " + path, 404);
        }

        JsonObject ClanOf(int player)
        {
            return _accounts.Clans.Select(c => c.AsObject()).FirstOrDefault(c => Entry(c, player) != null);
        }

        JsonObject ById(JsonNode id)
        {
            return _accounts.Clans.Select(c => c.AsObject()).FirstOrDefault(c => (int)c["id"] == (int)Num(id));
        }

        static JsonObject Entry(JsonObject clan, int player)
        {
            return clan["members"].AsArray().Select(m => m.AsObject()).FirstOrDefault(m => (int)m["player"] == player);
        }

        static JsonObject NewEntry(int player, int permissions)
        {
            return new JsonObject { ["player"] = player, ["permissions"] = permissions, ["joined"] = DateTime.UtcNow.ToString("o") };
        }

        static System.Collections.Generic.IEnumerable<JsonObject> Members(JsonObject clan)
        {
            return clan["members"].AsArray().Select(m => m.AsObject()).Where(m => Num(m["permissions"]) > 0);
        }

        /// <summary>Takes a player out; a leader who leaves hands the lead to the longest member, and a clan with no members left is gone.</summary>
        void Remove(JsonObject clan, int player)
        {
            var entry = Entry(clan, player);
            clan["members"].AsArray().Remove(entry);
            var rest = Members(clan).ToList();
            if (rest.Count == 0) _accounts.Clans.Remove(clan);
            else if (Num(entry["permissions"]) >= Leader && !rest.Any(m => Num(m["permissions"]) >= Leader)) rest[0]["permissions"] = Leader;
        }

        int Rank(int player)
        {
            var a = _accounts.ById(player);
            return a == null ? 0 : (int)Num(a["player"]["rank"]);
        }

        // A clan's score: its members' trophies.
        int Score(JsonObject clan)
        {
            return Members(clan).Sum(m => Rank((int)m["player"]));
        }

        System.Collections.Generic.List<JsonObject> Ranked()
        {
            return _accounts.Clans.Select(c => c.AsObject()).OrderByDescending(Score).ThenBy(c => (int)c["id"]).ToList();
        }

        JsonObject Page(System.Collections.Generic.List<JsonObject> ranked, int start, int count, JsonObject reply)
        {
            reply["startRank"] = start;
            reply["clans"] = new JsonArray(ranked.Skip(start).Take(count).Select(c => (JsonNode)new JsonObject
            {
                ["id"] = (int)c["id"], ["name"] = (string)c["name"], ["tag"] = (string)c["tag"], ["icon"] = c["icon"].DeepClone(),
                ["clanScore"] = Score(c), ["memberCount"] = Members(c).Count(), ["clanSize"] = (int)c["clanSize"],
            }).ToArray());
            return reply;
        }

        /// <summary>The player's own clan, as ClanHelper keeps it: members and requests with their permissions.</summary>
        JsonObject Own(int player)
        {
            var clan = ClanOf(player);
            if (clan == null) return new JsonObject { ["isPlayerInClan"] = false, ["members"] = new JsonArray() };
            return new JsonObject
            {
                ["isPlayerInClan"] = true, ["clanId"] = (int)clan["id"], ["clanName"] = (string)clan["name"], ["clanTag"] = (string)clan["tag"],
                ["clanIcon"] = clan["icon"].DeepClone(), ["clanScore"] = Score(clan), ["clanSize"] = (int)clan["clanSize"],
                ["members"] = new JsonArray(clan["members"].AsArray().Select(m => (JsonNode)new JsonObject
                {
                    ["player"] = (int)m["player"], ["permissions"] = (int)m["permissions"], ["joined"] = (string)m["joined"],
                    ["username"] = (string)_accounts.ById((int)m["player"])?["player"]["username"], ["rank"] = Rank((int)m["player"]),
                }).ToArray()),
            };
        }

        /// <summary>Another clan's profile as the clan screens show it: its players with their permissions.</summary>
        JsonObject Profile(JsonObject clan)
        {
            var players = clan["members"].AsArray().Select(m =>
            {
                var a = _accounts.ById((int)m["player"]);
                return (JsonNode)new JsonObject
                {
                    ["id"] = (int)m["player"], ["permissions"] = (int)m["permissions"], ["rank"] = Rank((int)m["player"]).ToString(),
                    ["username"] = (string)a?["player"]["username"], ["device"] = (string)a?["device"],
                    ["profile"] = new JsonObject { ["facebook"] = (string)a?["facebook"] ?? "", ["social"] = (string)a?["social"] ?? "" },
                };
            }).ToArray();
            int count = Members(clan).Count();
            return new JsonObject
            {
                ["clanId"] = (int)clan["id"], ["name"] = (string)clan["name"], ["tag"] = (string)clan["tag"], ["icon"] = clan["icon"].DeepClone(),
                ["clanScore"] = Score(clan), ["avgRank"] = count == 0 ? 0 : Score(clan) / count, ["clanSize"] = (int)clan["clanSize"],
                ["players"] = new JsonArray(players),
            };
        }
    }
}
