// Stand-in for the game's HTTP servers: force-update check, hot patch, bundle CDN and the backend routes.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        readonly Files _files;
        readonly Accounts _accounts;

        public Routes(Files files, Accounts accounts)
        {
            _files = files;
            _accounts = accounts;
        }

        public static double Num(JsonNode n)
        {
            if (n == null) return 0;
            var v = n.AsValue();
            double d;
            int i;
            if (v.TryGetValue(out d)) return d;
            if (v.TryGetValue(out i)) return i;
            string s;
            return v.TryGetValue(out s) && double.TryParse(s, out d) ? d : 0;
        }

        static int CompareVersions(string a, string b)
        {
            string[] x = (a ?? "").Split('.'), y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p, q;
                int.TryParse(i < x.Length ? x[i] : "0", out p);
                int.TryParse(i < y.Length ? y[i] : "0", out q);
                if (p != q) return p.CompareTo(q);
            }
            return 0;
        }

        static JsonObject Ok(JsonObject o = null)
        {
            o = o ?? new JsonObject();
            o["status"] = "ok";
            o["servertime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return o;
        }

        // isOldVersion / forceUpdate for a client app version, from data/version.json.
        JsonObject VersionState(string version)
        {
            var v = _files.Load("version.json");
            bool old = CompareVersions(version, (string)v["latestAppVersion"]) < 0;
            bool force = CompareVersions(version, (string)v["minAppVersion"]) < 0;
            return new JsonObject { ["isOldVersion"] = old, ["forceUpdate"] = force, ["version"] = (string)v["bundleVersion"] };
        }

        public Reply Dispatch(string method, string path, NameValueCollection query, string body, string baseUrl, string caller = null)
        {
            JsonObject req = new JsonObject();
            if (!string.IsNullOrWhiteSpace(body))
            {
                try { req = JsonNode.Parse(body).AsObject(); }
                catch (Exception) { return Reply.Error("bad json", 400); }
            }
            foreach (string k in query.AllKeys) if (k != null && !req.ContainsKey(k)) req[k] = query[k];

            if (path.StartsWith("/bundles/"))
            {
                string[] parts = path.Substring(9).Split('/');
                if (parts.Length != 2) return Reply.Error("not found", 404);
                if (parts[1] == Files.BundleConfigName)
                {
                    var cfg = _files.BundleConfig(parts[0]);
                    return cfg == null ? Reply.Error("no such version", 404) : Reply.Json(cfg);
                }
                byte[] data = _files.BundleFile(parts[0], parts[1]);
                return data == null ? Reply.Error("not found", 404) : Reply.Bytes(data);
            }

            switch (path)
            {
                case "/hotfix/check":
                    return Reply.Json(Ok(VersionState((string)req["version"])));
                case "/hotpatch/config":
                    {
                        var table = _files.Load("hotpatch.json").AsObject();
                        foreach (var kv in table) kv.Value["ServerUrl"] = baseUrl;
                        return Reply.Json(table);
                    }
                case "/load/shared":
                    return Reply.Json(Ok(new JsonObject { ["data"] = _files.Load("shared.json") }));
                case "/domain":
                    return Reply.Json(Ok(new JsonObject { ["data"] = _files.Load("domains.json") }));
                case "/region":
                    {
                        // The region of the caller's address (data/regions.json) when the cloud's Regions list has it, else the first listed.
                        var listed = (_files.Load("shared.json")["Regions"]?["Regions"]?.AsArray() ?? new JsonArray()).Select(r => (string)r).ToList();
                        string own = (string)_files.Load("regions.json")[caller ?? ""];
                        string region = listed.Count == 0 || listed.Contains(own) ? own : listed[0];
                        return region == null ? Reply.Error("no region for " + caller) : Reply.Json(Ok(new JsonObject { ["region"] = region }));
                    }
                case "/version/check":
                    {
                        var s = VersionState((string)req["version"]);
                        return Reply.Json(Ok(new JsonObject { ["update"] = (bool)s["isOldVersion"] ? "1" : "0", ["forceUpdate"] = (bool)s["forceUpdate"] }));
                    }
                case "/news":
                    {
                        int offset = (int)Num(req["offset"]);
                        var news = new JsonArray(_files.Load("news.json").AsArray().Skip(offset).Select(n => n.DeepClone()).ToArray());
                        return Reply.Json(Ok(new JsonObject { ["news"] = news }));
                    }
            }
            if (path.StartsWith("/room/") && path.EndsWith("/join")) return RoomServer.Instance.Join(path, req);
            lock (_accounts.Lock)
            {
                Reply r = Backend(path, req);
                _accounts.Save();
                return r;
            }
        }

        Reply Backend(string path, JsonObject req)
        {
            if (path == "/login") return Login(req);
            if (path == "/account/change")
            {
                string fb = (string)req["facebook"] ?? "", so = (string)req["social"] ?? "";
                var list = _accounts.List().Where(a => (fb != "" && (string)a["facebook"] == fb) || (so != "" && (string)a["social"] == so));
                return Reply.Json(Ok(new JsonObject { ["accounts"] = new JsonArray(list.Select(a => (JsonNode)Accounts.Summary(a).Also("device", (string)a["device"])).ToArray()) }));
            }
            if (path == "/player/profile")
            {
                var a = _accounts.ByDevice((string)req["device"]);
                return a == null ? Reply.Error("no such player") : Reply.Json(Ok(new JsonObject { ["profile"] = a["player"].DeepClone() }));
            }
            if (path == "/player/info")
            {
                var ids = req["ids"]?.AsArray().Select(n => (int)Num(n)).ToArray() ?? new int[0];
                return Reply.Json(Ok(Data(ids.Select(_accounts.ById).Where(a => a != null))));
            }

            var me = _accounts.ByToken((string)req["token"]);
            if (me == null) return Reply.Error("invalid token", 401);
            // An account marked in the data with a state (InUse, InSwitched, InOverdue, HotFix) gets it as the answer to each request.
            string state = (string)me["state"];
            if (!string.IsNullOrEmpty(state)) return Reply.Json(new JsonObject { ["status"] = "error", ["error"] = "account " + state, ["accountState"] = state });
            var player = me["player"].AsObject();
            switch (path)
            {
                case "/load":
                    return Reply.Json(Ok(new JsonObject { ["data"] = me["prefs"].DeepClone() }));
                case "/save":
                    if (!(req["data"] is JsonObject)) return Reply.Error("no data");
                    me["prefs"] = req["data"].DeepClone();
                    return Reply.Json(Ok());
                case "/status":
                    return Reply.Json(Ok(new JsonObject { ["online"] = !(bool)me["banned"] }));
                case "/profile/update":
                    return ProfileUpdate(player, req["player"] as JsonObject);
                case "/account/sync":
                    {
                        var sent = req["player"] as JsonObject;
                        if (sent == null) return Reply.Error("no player");
                        foreach (var kv in sent.ToArray())
                            if (kv.Key != "id" && kv.Key != "device" && kv.Key != "created" && kv.Key != "username" && !ClanFields.Contains(kv.Key)) player[kv.Key] = kv.Value?.DeepClone();
                        return Reply.Json(Ok(new JsonObject { ["player"] = player.DeepClone() }));
                    }
                case "/account/bind":
                    {
                        // Moves this login's provider ids onto the account of the chosen device.
                        var target = _accounts.ByDevice((string)req["device"]) ?? me;
                        target["facebook"] = (string)req["facebook"] ?? "";
                        target["social"] = (string)req["social"] ?? "";
                        return Reply.Json(Ok(new JsonObject { ["device"] = (string)target["device"] }));
                    }
                case "/refresh":
                    return Reply.Json(Ok(new JsonObject { ["economy"] = player["economy"]?.DeepClone() }));
                case "/friends/update":
                    me["providerFriends"] = req["friends"]?.DeepClone();
                    return Reply.Json(Ok());
                case "/social/friends":
                    return Reply.Json(Ok(Page(me["friends"].AsArray().Select(n => _accounts.ById((int)Num(n))).Where(a => a != null), req)));
                case "/social/invite":
                    {
                        // Each request with the words its sender wrote (kept by the social platform).
                        var page = Page(me["invites"].AsArray().Select(n => _accounts.ById((int)Num(n))).Where(a => a != null), req);
                        foreach (var p in page["data"].AsArray()) p["inviteReason"] = (string)me["inviteReasons"]?[p["playerId"].ToString()] ?? "";
                        return Reply.Json(Ok(page));
                    }
                case "/social/ignoreInvite":
                    me["invites"] = new JsonArray();
                    return Reply.Json(Ok());
                case "/social/recommended":
                    {
                        var friends = me["friends"].AsArray().Select(n => (int)Num(n)).ToList();
                        return Reply.Json(Ok(Page(_accounts.List().Where(a => a != me && !friends.Contains((int)a["id"])), req)));
                    }
                case "/social/clan":
                    {
                        string clan = (string)player["clanName"] ?? "";
                        return Reply.Json(Ok(Page(_accounts.List().Where(a => a != me && clan != "" && (string)a["player"]["clanName"] == clan), req)));
                    }
                case "/social/find":
                    {
                        string name = ((string)req["name"] ?? "").ToLowerInvariant();
                        return Reply.Json(Ok(Page(_accounts.List().Where(a => a != me && (((string)a["player"]["username"] ?? "").ToLowerInvariant().Contains(name) || a["id"].ToString() == name)), req)));
                    }
                case "/messages/clear":
                    me["messages"] = new JsonArray();
                    return Reply.Json(Ok());
                case "/cheat":
                    me["cheatReports"] = (int)me["cheatReports"] + 1;
                    return Reply.Json(Ok());
                case "/matchmaking":
                    return Matchmaking(me, req);
                case "/match/result":
                case "/match/leave":
                    return MatchResult(path, me, req);
                case "/match/stage":
                    return Reply.Json(Ok());
                case "/economy/inapp":
                    {
                        // No store's signature can be checked here, so no receipt is taken as paid and nothing is granted.
                        string store = null;
                        try { store = (string)JsonNode.Parse((string)req["receipt"] ?? "")?["Store"]; } catch (Exception) { }
                        return Reply.Error("receipt not verified: " + (store ?? "unknown store") + " receipt for " + (string)req["product"]);
                    }
            }
            if (path.StartsWith("/clan/")) return Clan(path, me, req);
            if (path.StartsWith("/room/")) return Rooms(path, me, req);
            if (path.StartsWith("/activity/")) return Activity(path, req, me);
            return Highscores(path, req, me) ?? Reply.Error("unknown route " + path, 404);
        }

        Reply Login(JsonObject req)
        {
            string device = (string)req["device"];
            if (string.IsNullOrEmpty(device)) return Reply.Error("no device");
            // An account bound to this login's Facebook or Google Play id wins over the device's own.
            string fb = (string)req["facebook"] ?? "", so = (string)req["social"] ?? "";
            var a = _accounts.List().FirstOrDefault(x => (fb != "" && (string)x["facebook"] == fb) || (so != "" && (string)x["social"] == so))
                ?? _accounts.ByDevice(device);
            bool existed = a != null;
            if (a == null) a = _accounts.Create(device, req["player"] as JsonObject);
            if ((bool)a["banned"]) return Reply.Json(new JsonObject { ["status"] = "error", ["error"] = "banned", ["banned"] = true, ["id"] = (int)a["id"], ["username"] = (string)a["player"]["username"] });
            a["token"] = Guid.NewGuid().ToString("N");
            var p = a["player"].AsObject();
            p["last_login"] = DateTime.UtcNow.ToString("o");
            // A player in no clan has no clan tag (the game reads a missing tag as no clan; the client's own record says "").
            if (string.IsNullOrEmpty((string)p["clanTag"])) p.Remove("clanTag");
            var vs = VersionState((string)req["version"]);
            p["isOldVersion"] = (bool)vs["isOldVersion"];
            p["forceUpdate"] = (bool)vs["forceUpdate"];
            p["servertime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return Reply.Json(Ok(new JsonObject
            {
                ["token"] = (string)a["token"],
                ["player"] = p.DeepClone(),
                ["mergeCareerData"] = existed && ((JsonObject)a["prefs"]).Count > 0,
            }));
        }

        static JsonObject Data(System.Collections.Generic.IEnumerable<JsonObject> accounts)
        {
            return new JsonObject { ["data"] = new JsonArray(accounts.Select(a => (JsonNode)Accounts.Summary(a)).ToArray()) };
        }

        static JsonObject Page(System.Collections.Generic.IEnumerable<JsonObject> accounts, JsonObject req)
        {
            int offset = (int)Num(req["offset"]);
            int count = req["count"] != null ? (int)Num(req["count"]) : 100;
            return Data(accounts.Skip(offset).Take(count));
        }
    }

    static class JsonExt
    {
        public static JsonObject Also(this JsonObject o, string key, string value)
        {
            o[key] = value;
            return o;
        }
    }
}
