// Stand-in for the backend's custom rooms (MultiplayerHelper, RoomMenuController): the room list of a region and
// multiplayer version (each room's metadata as its master's GameRoom keeps it, with the players in it now), and the
// lobby's exit, reopen, start (the master's, once every other player is ready) and kick; the rooms are RoomServer's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        Reply Rooms(string path, JsonObject me, JsonObject req)
        {
            var server = RoomServer.Instance;
            if (path == "/room/list")
                return Reply.Json(Ok(new JsonObject { ["data"] = new JsonArray(server.List((string)req["region"] ?? "", (string)req["version"] ?? "").ToArray()) }));
            Room room = server.ByName((string)req["roomId"] ?? "") ?? (long.TryParse((string)req["roomId"], out long id) ? server.Find(id) : null);
            if (room == null || room.Ranked) return Reply.Error("no such room");
            int user = (int)me["id"];
            string error;
            lock (room)
            {
                switch (path)
                {
                    case "/room/exit": error = server.Exit(room, user); break;
                    case "/room/state": error = server.Reopen(room, user); break;
                    case "/room/start": error = server.StartCustom(room, user); break;
                    case "/room/kick": error = server.Kick(room, user, (int)Num(req["kickId"])); break;
                    default: return Reply.Error("unknown route " + path, 404);
                }
            }
            Console.WriteLine("server: " + path + " room " + room.Id + " player " + user + (error == null ? "" : ": " + error));
            return error == null ? Reply.Json(Ok()) : Reply.Error(error);
        }
    }

    public partial class RoomServer
    {
        public Room Find(long id) { return ById(id); }

        static JsonObject Json(byte[] b)
        {
            try { return b == null ? null : JsonNode.Parse(Encoding.UTF8.GetString(b)) as JsonObject; }
            catch (Exception) { return null; }
        }

        // The custom rooms of a region and version that have a master's metadata and a player in them.
        public IEnumerable<JsonNode> List(string region, string version)
        {
            Room[] rooms;
            lock (_rooms) rooms = _rooms.Values.Where(r => !r.Ranked && r.Version == version && string.Equals(r.Region, region, StringComparison.OrdinalIgnoreCase)).ToArray();
            foreach (var room in rooms)
                lock (room)
                {
                    JsonObject data = Json(room.RoomMetadata);
                    if (data == null || room.Members.Count == 0) continue;
                    data["id"] = room.Id.ToString();
                    data["playerCount"] = room.Members.Count;
                    yield return data;
                }
        }

        // A custom room's join: a kicked player stays out, and no one new comes in once it has started; a player back
        // from its race opens it for the next one.
        Reply JoinCustom(Room room, int user)
        {
            if (room.Ranked) return null;
            if (room.Kicked.Contains(user)) return Reply.Json(new JsonObject { ["code"] = -5, ["error"] = "kicked" });
            if (room.StartMs > 0 && room.Finish.ContainsKey(user)) ResetRace(room);
            if (room.Closed && !room.Joined.Contains(user)) return Reply.Json(new JsonObject { ["code"] = -6, ["error"] = "race in progress" });
            return null;
        }

        static void ResetRace(Room room)
        {
            room.StartMs = 0;
            room.Ready.Clear();
            room.Closed = false;
        }

        public string Exit(Room room, int user)
        {
            room.Joined.Remove(user);
            return null;
        }

        public string Reopen(Room room, int user)
        {
            if (user != room.Master) return null;
            if (room.StartMs > 0) ResetRace(room);
            room.Closed = false;
            return null;
        }

        // The master's start: every other player in the room has said ready (isReady in its metadata).
        public string StartCustom(Room room, int user)
        {
            if (user != room.Master) return "not the master";
            var waiting = room.Members.Keys.Where(id => id != user && !IsReady(Json(room.Metadata.GetValueOrDefault(id)))).ToList();
            if (waiting.Count > 0) return "not ready: " + string.Join(",", waiting);
            room.Closed = true;
            return null;
        }

        static bool IsReady(JsonObject metadata)
        {
            string v = metadata?["isReady"]?.ToString();
            return v == "1" || v == "true";
        }

        // The master sends a player away: it is told by the room's metadata (kickPlayers), its socket is closed and it
        // may not come back.
        public string Kick(Room room, int user, int kicked)
        {
            if (user != room.Master || kicked == user) return "not the master";
            room.Kicked.Add(kicked);
            room.Joined.Remove(kicked);
            JsonObject data = Json(room.RoomMetadata) ?? new JsonObject();
            var list = data["kickPlayers"] as JsonArray ?? new JsonArray();
            if (!list.Any(n => (int)Routes.Num(n) == kicked)) list.Add(kicked);
            data["kickPlayers"] = list.DeepClone();
            room.RoomMetadata = Encoding.UTF8.GetBytes(data.ToJsonString());
            Member m;
            if (room.Members.TryGetValue(kicked, out m))
            {
                Send(m, Frame(1, room.RoomMetadata));
                try { m.Ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "kicked", default).Wait(1000); } catch (Exception) { }
                Leave(room, m);
            }
            return null;
        }
    }
}
