// Stand-in for the backend's matchmaking and ranked results: players searching in the same region (and
// multiplayer version) are put in one room; one left alone past the wait gets bots for the game to fill
// the race with; a ranked room's standings change the players' ranks (data/matchmaking.json), and a
// player who leaves it before the result uses one of the economy's free disconnects, or with none left loses the
// shared config's matchmakingPenalty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        class Searcher
        {
            public int Id;
            public string Region, Version;
            public DateTime Since, LastPoll;
        }

        readonly List<Searcher> _searching = new List<Searcher>();
        readonly Dictionary<int, JsonObject> _found = new Dictionary<int, JsonObject>();
        readonly Random _random = new Random();
        int _matches, _nextBot = 1000000;

        // The game polls every 3 s; a player who stopped polling has stopped searching.
        const double PollGone = 8;

        Reply Matchmaking(JsonObject me, JsonObject req)
        {
            int id = (int)me["id"];
            JsonObject match;
            if (_found.Remove(id, out match)) return Reply.Json(Ok(new JsonObject { ["match"] = match }));
            var cfg = _files.Load("matchmaking.json");
            string region = (string)req["region"] ?? "", version = (string)req["version"] ?? "";
            DateTime now = DateTime.UtcNow;
            _searching.RemoveAll(s => (now - s.LastPoll).TotalSeconds > PollGone || (s.Id == id && (s.Region != region || s.Version != version)));
            var mine = _searching.Find(s => s.Id == id);
            if (mine == null) _searching.Add(mine = new Searcher { Id = id, Region = region, Version = version, Since = now });
            mine.LastPoll = now;
            var other = _searching.Find(s => s != mine && s.Region == region && s.Version == version);
            List<Searcher> players;
            if (other != null) players = new List<Searcher> { other, mine };
            else if ((now - mine.Since).TotalSeconds >= Num(cfg["botWaitSeconds"])) players = new List<Searcher> { mine };
            else return Reply.Json(Ok(new JsonObject { ["match"] = new JsonObject { ["isReady"] = false } }));
            _searching.RemoveAll(players.Contains);
            match = MakeMatch(cfg, players, players.Count == 1 ? (int)Num(cfg["bots"]) : 0, (int)Num(me["player"]["rank"]));
            foreach (var p in players.Where(p => p != mine)) _found[p.Id] = match.DeepClone().AsObject();
            return Reply.Json(Ok(new JsonObject { ["match"] = match }));
        }

        // The match the game reads (MatchmakingHelper): its room on the room server, the track, the players,
        // their spawn order (drawn, unless matchmaking.json sets spawnOrder), the UDP relay and the bots (playerInfo).
        JsonObject MakeMatch(JsonNode cfg, List<Searcher> players, int botCount, int rank)
        {
            var scenes = cfg["scenes"].AsArray();
            string scene = (string)scenes[_random.Next(scenes.Count)];
            var cars = _files.Load("shared.json")["cars"].AsObject().Select(kv => kv.Key).ToList();
            var names = cfg["botNames"].AsArray().Select(n => (string)n).OrderBy(n => _random.Next()).ToList();
            var bots = new List<JsonObject>();
            for (int i = 0; i < botCount; i++)
                bots.Add(new JsonObject
                {
                    ["id"] = _nextBot++, ["name"] = names[i % names.Count], ["car"] = cars[_random.Next(cars.Count)],
                    ["rank"] = Math.Max(0, rank + _random.Next(-50, 51)), ["difficulty"] = Math.Round(0.3 + 0.4 * _random.NextDouble(), 2),
                });
            string gameId = "m" + (++_matches);
            var room = RoomServer.Instance.Create(gameId, players[0].Region, players[0].Version, true, scene, players.Select(p => p.Id), bots);
            Console.WriteLine("server: match " + gameId + " (room " + room.Id + ") on " + scene + ": players " + string.Join(",", room.Expected) + ", bots " + bots.Count);
            return new JsonObject
            {
                ["isReady"] = true, ["gameId"] = gameId, ["room"] = gameId, ["server"] = "127.0.0.1", ["key"] = "6", ["scene"] = scene,
                ["playerList"] = new JsonArray(players.Select(p => (JsonNode)new JsonObject { ["id"] = p.Id, ["name"] = (string)_accounts.ById(p.Id)["player"]["username"] }).ToArray()),
                ["pos"] = cfg["spawnOrder"]?.DeepClone() ?? new JsonArray(Enumerable.Range(0, 8).OrderBy(i => _random.Next()).Select(i => (JsonNode)i).ToArray()),
                ["udpServer"] = "127.0.0.1:" + RoomServer.Instance.Port,
                ["playerInfo"] = new JsonArray(bots.Select(b => (JsonNode)b.DeepClone()).ToArray()),
            };
        }

        // The rank change of a place (0 first) among count racers: the winner gains rankWin, the last
        // gains rankLoss (a loss), the places between in even steps.
        public static int RankChange(int place, int count, int win, int loss)
        {
            return count <= 1 ? win : (int)Math.Round(win + (loss - win) * place / (double)(count - 1));
        }

        // /match/result (the standings the game saw: id and time of each racer) and /match/leave, once
        // a player and room. The room's own finish times count for its players; the bots' are the game's.
        Reply MatchResult(string path, JsonObject me, JsonObject req)
        {
            int id = (int)me["id"];
            Room room = RoomServer.Instance.ByName((string)req["gameId"] ?? "");
            if (room == null || !room.Ranked || !room.Expected.Contains(id)) return Reply.Error("no such match");
            var player = me["player"].AsObject();
            int delta;
            lock (room)
            {
                if (!room.Results.TryGetValue(id, out delta))
                {
                    if (path == "/match/leave" && TakeFreeDisconnect(player["economy"]?["freeDisconnects"] as JsonObject)) delta = 0;
                    else if (path == "/match/leave")
                    {
                        var penalty = _files.Load("shared.json")["matchmakingPenalty"];
                        delta = penalty != null ? (int)Num(penalty) : -30;
                    }
                    else
                    {
                        var cfg = _files.Load("matchmaking.json");
                        var sent = (req["results"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToDictionary(r => (int)Num(r["id"]), r => (float)Num(r["time"]));
                        var racers = room.Expected.Select(p => new { Id = p, Time = room.Finish.ContainsKey(p) ? room.Finish[p] : sent.GetValueOrDefault(p, -1f) })
                            .Concat(room.Bots.Select(b => (int)b["id"]).Select(b => new { Id = b, Time = sent.GetValueOrDefault(b, -1f) }))
                            .OrderBy(r => r.Time > 0 ? r.Time : float.MaxValue).ThenBy(r => r.Id).ToList();
                        delta = RankChange(racers.FindIndex(r => r.Id == id), racers.Count, (int)Num(cfg["rankWin"]), (int)Num(cfg["rankLoss"]));
                    }
                    room.Results[id] = delta;
                    int rank = Math.Max(0, (int)Num(player["rank"]) + delta);
                    player["rank"] = rank;
                    if (player["economy"] is JsonObject economy) economy["rank"] = rank;
                    Console.WriteLine("server: " + path + " " + room.Name + " player " + id + ": " + delta + " -> rank " + rank);
                }
            }
            return Reply.Json(Ok(new JsonObject { ["deltaRank"] = delta, ["rank"] = (int)Num(player["rank"]), ["freeDisconnects"] = player["economy"]?["freeDisconnects"]?.DeepClone() }));
        }

        // A free disconnect, when the economy has one left (IntervalHandler.FreeDisconnect's rule: lastValue and one more a
        // week since lastUpdate, up to 3); taking one keeps the time already run towards the next.
        static bool TakeFreeDisconnect(JsonObject free)
        {
            if (free == null) return false;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), interval = 604800, max = 3;
            long since = Math.Max(0, now - (long)Num(free["lastUpdate"])), value = Math.Min(max, (long)Num(free["lastValue"]) + since / interval);
            if (value <= 0) return false;
            free["lastUpdate"] = value >= max ? now : now - since % interval;
            free["lastValue"] = value - 1;
            return true;
        }
    }
}
