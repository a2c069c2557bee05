// Stand-in for the backend's player database: guest accounts by device id and the clans, kept in a JSON file.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class Accounts
    {
        readonly string _file;
        readonly JsonObject _db;
        readonly object _lock = new object();

        public Accounts(string file)
        {
            _file = file;
            _db = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject { ["nextId"] = 2, ["accounts"] = new JsonArray() };
        }

        public object Lock { get { return _lock; } }

        JsonArray All { get { return _db["accounts"].AsArray(); } }

        public JsonObject[] List() { return All.Select(a => a.AsObject()).ToArray(); }

        // The clans, kept in the same file: each with its members and the requests to join it.
        public JsonArray Clans
        {
            get
            {
                if (!(_db["clans"] is JsonArray)) _db["clans"] = new JsonArray();
                return _db["clans"].AsArray();
            }
        }

        public int NextClanId()
        {
            int id = (int?)_db["nextClanId"] ?? 1;
            _db["nextClanId"] = id + 1;
            return id;
        }

        public JsonObject ByDevice(string device)
        {
            return List().FirstOrDefault(a => (string)a["device"] == device);
        }

        public JsonObject ByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            return List().FirstOrDefault(a => (string)a["token"] == token);
        }

        public JsonObject ById(int id)
        {
            return List().FirstOrDefault(a => (int)a["id"] == id);
        }

        // A guest account made on the first login of a device; its player record starts from the client's save.
        public JsonObject Create(string device, JsonObject player)
        {
            int id = (int)_db["nextId"];
            _db["nextId"] = id + 1;
            var p = player != null ? player.DeepClone().AsObject() : new JsonObject();
            foreach (var k in Routes.ClanFields) p.Remove(k);
            p["id"] = id;
            p["device"] = device;
            if (string.IsNullOrEmpty((string)p["username"])) p["username"] = "Player";
            if (!(p["profile"] is JsonObject)) p["profile"] = new JsonObject();
            if (!(p["economy"] is JsonObject)) p["economy"] = new JsonObject();
            p["created"] = DateTime.UtcNow.ToString("o");
            var a = new JsonObject
            {
                ["id"] = id, ["device"] = device, ["facebook"] = "", ["social"] = "",
                ["token"] = "", ["player"] = p, ["prefs"] = new JsonObject(),
                ["friends"] = new JsonArray(), ["invites"] = new JsonArray(), ["messages"] = new JsonArray(),
                ["cheatReports"] = 0, ["banned"] = false,
            };
            All.Add(a);
            return a;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file + ".tmp", _db.ToJsonString());
            File.Move(_file + ".tmp", _file, true);
        }

        // What other players see of an account (the fields the social lists parse).
        public static JsonObject Summary(JsonObject a)
        {
            var p = a["player"].AsObject();
            var xp = p["economy"]?["xp"];
            return new JsonObject
            {
                ["playerId"] = (int)a["id"], ["deviceID"] = (string)a["device"],
                ["fbId"] = (string)a["facebook"], ["socialId"] = (string)a["social"],
                ["username"] = (string)p["username"], ["clan"] = (string)p["clanName"] ?? "",
                ["country"] = (string)p["country"] ?? "", ["status"] = SocialServer.StatusOf((int)a["id"]),
                ["level"] = xp != null && xp["level"] != null ? (int)Routes.Num(xp["level"]) : 0,
                ["rank"] = p["rank"] != null ? (int)Routes.Num(p["rank"]) : 0,
            };
        }
    }
}
