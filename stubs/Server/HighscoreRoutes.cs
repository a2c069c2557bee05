// Stand-in for the backend's time-trial leaderboards: each player's best time per track and car, with the run it
// was driven in (its ghost), ranked from what the players posted and kept in <data>/highscores.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        JsonObject _highscores;

        string HighscoreFile { get { return Path.Combine(_files.DataDir, "highscores.json"); } }

        JsonArray Scores
        {
            get
            {
                if (_highscores == null)
                    _highscores = File.Exists(HighscoreFile) ? JsonNode.Parse(File.ReadAllText(HighscoreFile)).AsObject() : new JsonObject { ["nextId"] = 1, ["scores"] = new JsonArray() };
                return _highscores["scores"].AsArray();
            }
        }

        // null when the path is not a highscore route.
        Reply Highscores(string path, JsonObject req, JsonObject me)
        {
            switch (path)
            {
                case "/highscore/post":
                    return PostHighscore(req["score"] as JsonObject, me);
                case "/highscores":
                    {
                        // A page of the track's ranking, for one car ("0": all) and one country ("ALL": all).
                        string car = (string)req["filter"] ?? "0", country = (string)req["country"] ?? "ALL";
                        var ranked = Ranked((string)req["track"], s => (car == "0" || (string)s["filterdata"] == car) && (country == "ALL" || (string)s["country"] == country));
                        int start = System.Math.Max(1, (int)Num(req["start"])), count = req["count"] != null ? (int)Num(req["count"]) : 100;
                        return Reply.Json(Ok(new JsonObject { ["highscores"] = Rows(ranked, start, count, false) }));
                    }
                case "/highscores/friends":
                    {
                        var ids = me["friends"].AsArray().Select(n => (int)Num(n)).Append((int)me["id"]).ToList();
                        var ranked = Ranked((string)req["track"], s => ids.Contains((int)s["player"]));
                        return Reply.Json(Ok(new JsonObject { ["highscores"] = Rows(ranked, 1, ranked.Count, req["metadata"] != null && (bool)req["metadata"]) }));
                    }
                case "/metadata":
                    {
                        var score = Scores.Select(s => s.AsObject()).FirstOrDefault(s => (int)s["id"] == (int)Num(req["id"]));
                        return score == null ? Reply.Error("no such highscore") : Reply.Json(Ok(new JsonObject { ["metadata"] = score["metadata"]?.DeepClone() }));
                    }
            }
            return null;
        }

        // A time replaces the player's best on the track with the same car only when it is faster.
        Reply PostHighscore(JsonObject score, JsonObject me)
        {
            string track = (string)score?["track"];
            double time = score == null ? 0 : Num(score["highscore"]);
            if (string.IsNullOrEmpty(track) || time <= 0) return Reply.Error("no time");
            string car = (string)score["filterdata"] ?? (string)score["car"] ?? "";
            var best = Scores.Select(s => s.AsObject()).FirstOrDefault(s => (int)s["player"] == (int)me["id"] && (string)s["track"] == track && (string)s["filterdata"] == car);
            bool improved = best == null || time < Num(best["highscore"]);
            if (improved)
            {
                if (best == null)
                {
                    best = new JsonObject { ["id"] = (int)_highscores["nextId"], ["player"] = (int)me["id"], ["track"] = track, ["filterdata"] = car };
                    _highscores["nextId"] = (int)best["id"] + 1;
                    Scores.Add(best);
                }
                best["highscore"] = time;
                foreach (string key in new[] { "car", "skin", "country" }) best[key] = (string)score[key] ?? "";
                best["metadata"] = score["metadata"]?.DeepClone();
                Directory.CreateDirectory(_files.DataDir);
                File.WriteAllText(HighscoreFile, _highscores.ToJsonString());
            }
            var world = Ranked(track, s => true);
            var local = Ranked(track, s => (string)s["country"] == (string)best["country"]);
            return Reply.Json(Ok(new JsonObject
            {
                ["rank"] = world.IndexOf(best) + 1,
                ["isWorldRecord"] = improved && world[0] == best,
                ["isLocalRecord"] = improved && local[0] == best,
            }));
        }

        List<JsonObject> Ranked(string track, System.Func<JsonObject, bool> filter)
        {
            return Scores.Select(s => s.AsObject()).Where(s => (string)s["track"] == track && filter(s))
                .OrderBy(s => Num(s["highscore"])).ThenBy(s => (int)s["id"]).ToList();
        }

        // Ranks start .. start + count - 1, with the names the players have now.
        JsonArray Rows(List<JsonObject> ranked, int start, int count, bool metadata)
        {
            var rows = new JsonArray();
            for (int i = start - 1; i >= 0 && i < ranked.Count && i < start - 1 + count; i++)
            {
                var s = ranked[i];
                var a = _accounts.ById((int)s["player"]);
                var row = new JsonObject
                {
                    ["id"] = (int)s["id"], ["rank"] = i + 1, ["track"] = (string)s["track"], ["highscore"] = Num(s["highscore"]),
                    ["car"] = (string)s["car"], ["filterdata"] = (string)s["filterdata"], ["skin"] = (string)s["skin"], ["country"] = (string)s["country"],
                    ["username"] = (string)a?["player"]["username"] ?? "", ["clanTag"] = (string)a?["player"]["clanTag"] ?? "",
                    ["facebook"] = (string)a?["facebook"] ?? "", ["social"] = (string)a?["social"] ?? "",
                };
                if (metadata) row["metadata"] = s["metadata"]?.DeepClone();
                rows.Add(row);
            }
            return rows;
        }
    }
}
