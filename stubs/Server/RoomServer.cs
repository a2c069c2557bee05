// Stand-in for the game's room servers: the rooms (made by the matchmaker or by a join), the room's HTTP join,
// the game WebSocket (/room/<region>/<room id>/<player id>/control) and the UDP relay of the cars' states,
// in the binary frames CheetahImplementation speaks (little-endian: a 2-byte opcode, then the body).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
    public class Room
    {
        public long Id;
        public string Name, Region, Version, Scene, Password = "";
        public bool Ranked;
        public int Master;
        public List<int> Expected = new List<int>();     // the players the matchmaker put in it
        public List<JsonObject> Bots = new List<JsonObject>();
        public HashSet<int> Joined = new HashSet<int>(); // joined through the HTTP join
        public Dictionary<int, Member> Members = new Dictionary<int, Member>();
        public HashSet<int> Left = new HashSet<int>();
        public Dictionary<int, byte[]> Metadata = new Dictionary<int, byte[]>();
        public byte[] RoomMetadata;
        public HashSet<int> Ready = new HashSet<int>();
        public DateTime FirstReady;
        public long StartMs;
        public Dictionary<int, float> Finish = new Dictionary<int, float>();
        public Dictionary<int, int> Results = new Dictionary<int, int>(); // account id -> rank change given
        public HashSet<int> Kicked = new HashSet<int>();  // custom rooms: players the master sent away
        public bool Closed;                              // custom rooms: started, no one new joins
    }

    public class Member
    {
        public int Id;
        public WebSocket Ws;
        public IPEndPoint Udp;
        public Dictionary<long, byte[]> Pending = new Dictionary<long, byte[]>(); // reliable messages not yet acknowledged (16)
        public DateTime LastResend;
    }

    public partial class RoomServer
    {
        public static readonly RoomServer Instance = new RoomServer();
        // Players wait this long after the first is ready for the others the matchmaker named.
        const double StartWaitSeconds = 15;

        readonly Dictionary<long, Room> _rooms = new Dictionary<long, Room>();
        long _nextRoom = 1, _nextKey = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000;
        UdpClient _udp;

        public int Port { get; private set; }

        static long NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        public Room Create(string name, string region, string version, bool ranked, string scene, IEnumerable<int> players, IEnumerable<JsonObject> bots)
        {
            lock (_rooms)
            {
                var room = new Room { Id = _nextRoom++, Name = name, Region = region, Version = version, Ranked = ranked, Scene = scene };
                room.Expected.AddRange(players);
                room.Bots.AddRange(bots);
                room.Master = room.Expected.Count > 0 ? room.Expected[0] : 0;
                _rooms[room.Id] = room;
                return room;
            }
        }

        public Room ByName(string name)
        {
            lock (_rooms) return _rooms.Values.FirstOrDefault(r => r.Name == name);
        }

        Room ById(long id)
        {
            Room r;
            lock (_rooms) return _rooms.TryGetValue(id, out r) ? r : null;
        }

        // The room's HTTP join (GameConfig.GetHttpUrl): a matchmade room takes the players it was made for;
        // a room name not known yet opens a room with the caller as its master.
        public Reply Join(string path, JsonObject req)
        {
            string[] p = path.Trim('/').Split('/');
            int user = (int)Routes.Num(req["userId"]);
            string name = (string)req["roomName"] ?? (string)req["roomId"] ?? "";
            string version = (string)req["version"] ?? "";
            if (p.Length != 3 || user <= 1 || name == "") return Reply.Json(new JsonObject { ["code"] = -1, ["error"] = "bad join" });
            Room room = ByName(name) ?? ById(long.TryParse(name, out long id) ? id : 0);
            if (room == null)
            {
                room = Create(name, p[1], version, false, null, new[] { user }, new JsonObject[0]);
                room.Password = (string)req["password"] ?? "";
            }
            lock (room)
            {
                // -8: the matchmade room is not this player's (the game then searches again).
                if (room.Expected.Count > 0 && !room.Expected.Contains(user) && room.Ranked) return Reply.Json(new JsonObject { ["code"] = -8 });
                if (room.Version != version) return Reply.Json(new JsonObject { ["code"] = -3, ["error"] = "version " + room.Version });
                if (room.Password != "" && room.Password != ((string)req["password"] ?? "")) return Reply.Json(new JsonObject { ["code"] = -4, ["error"] = "password" });
                Reply refused = JoinCustom(room, user);
                if (refused != null) return refused;
                room.Joined.Add(user);
                return Reply.Json(new JsonObject { ["code"] = 0, ["roomId"] = room.Id, ["masterId"] = room.Master, ["scene"] = room.Scene });
            }
        }

        public void Start(int port)
        {
            Port = port;
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Task.Run(ReceiveUdp);
            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(250);
                    Room[] rooms;
                    lock (_rooms) rooms = _rooms.Values.ToArray();
                    foreach (var room in rooms) lock (room) { Resend(room); TryStart(room); }
                }
            });
        }

        #region WebSocket
        public async void Accept(HttpListenerContext ctx)
        {
            string[] p = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            long roomId = 0;
            int user = 0;
            Room room = p.Length == 5 && p[0] == "room" && long.TryParse(p[2], out roomId) && int.TryParse(p[3], out user) ? ById(roomId) : null;
            bool joined;
            if (room != null) lock (room) joined = room.Joined.Contains(user);
            else joined = false;
            if (!joined)
            {
                Console.WriteLine("server: refused room socket " + ctx.Request.Url.AbsolutePath);
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            WebSocket ws;
            try { ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket; }
            catch (Exception e)
            {
                Console.WriteLine("server: room socket failed: " + e.Message);
                return;
            }
            var member = new Member { Id = user, Ws = ws };
            Console.WriteLine("server: player " + user + " in room " + room.Id);
            lock (room) Connect(room, member);
            var buffer = new byte[64 * 1024];
            var message = new List<byte>();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    message.AddRange(new ArraySegment<byte>(buffer, 0, r.Count));
                    if (!r.EndOfMessage) continue;
                    byte[] data = message.ToArray();
                    message.Clear();
                    if (data.Length >= 2) lock (room) Handle(room, member, data);
                }
            }
            catch (Exception) { }
            lock (room) Leave(room, member);
            Console.WriteLine("server: player " + user + " left room " + room.Id);
            try { ws.Abort(); } catch (Exception) { }
        }

        static byte[] Frame(short op, params byte[][] parts)
        {
            var b = new List<byte>(BitConverter.GetBytes(op));
            foreach (var part in parts) b.AddRange(part);
            return b.ToArray();
        }

        static byte[] L(long v) { return BitConverter.GetBytes(v); }

        static void Send(Member m, byte[] data)
        {
            try { lock (m) m.Ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait(); }
            catch (Exception) { }
        }

        // A message the client acknowledges with 16 and the same key; resent until then.
        void SendReliable(Member m, Func<long, byte[]> build)
        {
            long key = Interlocked.Increment(ref _nextKey);
            byte[] data = build(key);
            m.Pending[key] = data;
            Send(m, data);
        }

        static void Resend(Room room)
        {
            foreach (var m in room.Members.Values)
            {
                if (m.Pending.Count == 0 || (DateTime.UtcNow - m.LastResend).TotalSeconds < 1) continue;
                m.LastResend = DateTime.UtcNow;
                foreach (var data in m.Pending.Values.ToArray()) Send(m, data);
            }
        }

        IEnumerable<Member> Others(Room room, Member m)
        {
            return room.Members.Values.Where(o => o != m).ToArray();
        }

        // 8: a player connected (its id and the message key), told again when it is back on a new socket (it may have a fresh
        // room, e.g. back in a custom room's lobby after the race); it keeps what it had not acknowledged.
        void Connect(Room room, Member m)
        {
            Member old;
            if (room.Members.TryGetValue(m.Id, out old))
            {
                // Who is in is sent afresh below; the old socket's unacknowledged ins and outs would now come out of order.
                foreach (var kv in old.Pending.Where(kv => BitConverter.ToInt16(kv.Value, 0) != 8 && BitConverter.ToInt16(kv.Value, 0) != 9)) m.Pending[kv.Key] = kv.Value;
                m.Udp = old.Udp;
                try { old.Ws.Abort(); } catch (Exception) { }
            }
            room.Members[m.Id] = m;
            room.Left.Remove(m.Id);
            foreach (var o in Others(room, m))
            {
                int id = o.Id;
                SendReliable(m, key => Frame(8, L(id), L(key)));
                SendReliable(o, key => Frame(8, L(m.Id), L(key)));
            }
        }

        // 9: a player disconnected.
        void Leave(Room room, Member m)
        {
            Member current;
            if (!room.Members.TryGetValue(m.Id, out current) || current != m) return;
            room.Members.Remove(m.Id);
            room.Left.Add(m.Id);
            foreach (var o in Others(room, m)) SendReliable(o, key => Frame(9, L(m.Id), L(key)));
        }

        void Handle(Room room, Member m, byte[] b)
        {
            short op = BitConverter.ToInt16(b, 0);
            switch (op)
            {
                case 1: // the room's metadata (JSON) from its master, handed on to the others
                    if (m.Id != room.Master) break;
                    room.RoomMetadata = b.Skip(2).ToArray();
                    foreach (var o in Others(room, m)) Send(o, b);
                    break;
                case 2: // the room's metadata asked for
                    if (room.RoomMetadata != null) Send(m, Frame(1, room.RoomMetadata));
                    break;
                case 3: // a player's metadata (JSON), handed on to the others
                    room.Metadata[m.Id] = b.Skip(2).ToArray();
                    foreach (var o in Others(room, m)) Send(o, b);
                    break;
                case 4: // a player's metadata asked for by the low byte of its id
                    if (b.Length > 4)
                        foreach (var kv in room.Metadata.Where(kv => (byte)kv.Key == b[4]).ToArray()) Send(m, Frame(3, kv.Value));
                    break;
                case 5: // server time in milliseconds
                    Send(m, Frame(5, L(NowMs)));
                    break;
                case 12: // ready (key)
                    {
                        long key = BitConverter.ToInt64(b, 2);
                        Send(m, Frame(16, L(key)));
                        if (room.Ready.Count == 0) room.FirstReady = DateTime.UtcNow;
                        bool again = !room.Ready.Add(m.Id);
                        if (room.StartMs > 0 && !again) SendReliable(m, k => Frame(13, L(room.StartMs), L(k)));
                        TryStart(room);
                        break;
                    }
                case 14: // finish (time, key), handed on as 15 (key, player, time)
                    {
                        float time = BitConverter.ToSingle(b, 2);
                        Send(m, Frame(16, L(BitConverter.ToInt64(b, 6))));
                        if (room.Finish.ContainsKey(m.Id)) break;
                        room.Finish[m.Id] = time;
                        Console.WriteLine("server: room " + room.Id + " player " + m.Id + " finished in " + time);
                        foreach (var o in Others(room, m)) SendReliable(o, k => Frame(15, L(k), L(m.Id), BitConverter.GetBytes(time)));
                        break;
                    }
                case 16: // acknowledgement of one of ours
                    m.Pending.Remove(BitConverter.ToInt64(b, 2));
                    break;
                case 10000: // ping: echoed
                    Send(m, b);
                    break;
                case 17: // a car's state over the socket (TCP mode), handed on as 19
                    {
                        byte[] state = CarState(m.Id, b);
                        if (state != null) foreach (var o in Others(room, m)) Send(o, Frame(19, state));
                        break;
                    }
            }
        }

        // 13: the start (server time in ms) once every player in the room is ready and those the matchmaker named are in, or have had their wait.
        static void TryStart(Room room)
        {
            if (room.StartMs > 0 || room.Members.Count == 0 || room.Members.Keys.Any(id => !room.Ready.Contains(id))) return;
            bool allIn = room.Expected.All(id => room.Members.ContainsKey(id) || room.Left.Contains(id));
            if (!allIn && (DateTime.UtcNow - room.FirstReady).TotalSeconds < StartWaitSeconds) return;
            room.StartMs = NowMs;
            room.Finish.Clear();
            Console.WriteLine("server: room " + room.Id + " starts at " + room.StartMs);
            foreach (var m in room.Members.Values) Instance.SendReliable(m, k => Frame(13, L(room.StartMs), L(k)));
        }
        #endregion

        #region UDP
        // A game packet: opcode, room id length, room id, player id (long), then the body. 17 (a car's
        // state) goes on to the others as opcode, player id and the body; 10000 (ping) comes back.
        async Task ReceiveUdp()
        {
            while (true)
            {
                UdpReceiveResult r;
                try { r = await _udp.ReceiveAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { continue; }
                byte[] b = r.Buffer;
                if (b.Length < 3 || b.Length < 3 + b[2] + 8) continue;
                short op = BitConverter.ToInt16(b, 0);
                long roomId;
                Room room = long.TryParse(Encoding.UTF8.GetString(b, 3, b[2]), out roomId) ? ById(roomId) : null;
                if (room == null) continue;
                int player = (int)BitConverter.ToInt64(b, 3 + b[2]);
                var targets = new List<IPEndPoint>();
                byte[] relay = null;
                lock (room)
                {
                    Member m;
                    if (!room.Members.TryGetValue(player, out m)) continue;
                    m.Udp = r.RemoteEndPoint;
                    if (op == 17)
                    {
                        byte[] state = CarState(player, b);
                        if (state == null) continue;
                        relay = Frame(17, state);
                        targets.AddRange(Others(room, m).Where(o => o.Udp != null).Select(o => o.Udp));
                    }
                }
                if (op == 10000) await _udp.SendAsync(b, b.Length, r.RemoteEndPoint);
                foreach (var t in targets) await _udp.SendAsync(relay, relay.Length, t);
            }
        }
        #endregion

        // The player id and what follows the header of a 17 packet (the car's 17 bytes and its time stamp).
        static byte[] CarState(int player, byte[] b)
        {
            if (b.Length < 3) return null;
            int body = 3 + b[2] + 8;
            return b.Length <= body ? null : L(player).Concat(b.Skip(body)).ToArray();
        }
    }
}
