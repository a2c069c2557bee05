// Stand-in for the social platform: a TCP server with the framing of the game's SocialConfig (a header of six
// little-endian ints: flag, body length, command, game id, version, key; the body; a tail flag). Each connection
// reports its player and presence state; a player follows the presence of others, sends, accepts, refuses and
// deletes friend requests, and custom messages are handed on to the player they name. Friendships and requests
// are kept in the accounts file, where the backend routes (/social/friends, /social/invite) read them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandInServer
{
    public class SocialServer
    {
        const int HeaderFlag = 0x434D504C, TailFlag = 0x4C504D43, HeaderLength = 24;
        // Commands up from the game, as SocialConfig names them.
        const int Activity = 0x100000, Concern = 0x100002, UnConcern = 0x100004, Custom = 0x100006;
        const int AddFriend = 0x200000, AddFriendOK = 0x200002, AddFriendNO = 0x200004, DelFriend = 0x200006, NewState = 0x200008;
        // Commands down to it.
        const int StatusChange = 0x100001, CustomDown = 0x100003, FriendMsg = 0x200001;

        // The results of friend messages (the game's FriendCode).
        enum Code { InviteOk, InviteFailed, AgreeOk, AgreeFailed, RefuseOk, RefuseFailed, DeleteOk, DeleteFailed, StateOk, StateFailed, OtherInvite, OtherAgree, OtherRefuse, OtherDelete }

        class Session
        {
            public TcpClient Client;
            public int Player;
            public readonly HashSet<int> Watching = new HashSet<int>();
        }

        readonly Accounts _accounts;
        readonly List<Session> _sessions = new List<Session>();
        TcpListener _listener;

        public SocialServer(Accounts accounts)
        {
            _accounts = accounts;
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public SocialServer Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Console.WriteLine("server: social platform on 127.0.0.1:" + Port);
            new Thread(() =>
            {
                while (true)
                {
                    var s = new Session { Client = _listener.AcceptTcpClient() };
                    new Thread(() => Serve(s)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return this;
        }

        void Serve(Session s)
        {
            lock (_sessions) _sessions.Add(s);
            try
            {
                var stream = s.Client.GetStream();
                int cmd;
                byte[] body;
                while (Read(stream, out cmd, out body))
                    lock (_sessions) Handle(s, cmd, body);
            }
            catch (Exception e)
            {
                if (!(e is IOException)) Console.WriteLine("server: social error " + e.Message);
            }
            finally
            {
                lock (_sessions)
                {
                    _sessions.Remove(s);
                    if (s.Player > 0 && !_sessions.Any(o => o.Player == s.Player))
                    {
                        Presence.TryRemove(s.Player, out _);
                        TellStatus(s.Player, 0);
                    }
                    Console.WriteLine("server: social player " + s.Player + " left");
                }
                s.Client.Close();
            }
        }

        static byte[] Frame(int cmd, byte[] body)
        {
            var m = new MemoryStream();
            foreach (int v in new[] { HeaderFlag, body.Length, cmd, 1, 1, 0 }) m.Write(BitConverter.GetBytes(v), 0, 4);
            m.Write(body, 0, body.Length);
            m.Write(BitConverter.GetBytes(TailFlag), 0, 4);
            return m.ToArray();
        }

        // One packet: false at the end of the stream or when its flags are wrong.
        static bool Read(Stream stream, out int cmd, out byte[] body)
        {
            cmd = 0;
            body = null;
            byte[] header = Bytes(stream, HeaderLength);
            if (header == null || BitConverter.ToInt32(header, 0) != HeaderFlag) return false;
            cmd = BitConverter.ToInt32(header, 8);
            body = Bytes(stream, BitConverter.ToInt32(header, 4));
            byte[] tail = body == null ? null : Bytes(stream, 4);
            return tail != null && BitConverter.ToInt32(tail, 0) == TailFlag;
        }

        static byte[] Bytes(Stream stream, int n)
        {
            if (n < 0) return null;
            var buf = new byte[n];
            for (int off = 0, r; off < n; off += r)
                if ((r = stream.Read(buf, off, n - off)) <= 0) return null;
            return buf;
        }

        static byte[] Ints(params int[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }

        void Send(Session to, int cmd, byte[] body)
        {
            try
            {
                byte[] packet = Frame(cmd, body);
                to.Client.GetStream().Write(packet, 0, packet.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
        }

        IEnumerable<Session> Online(int player)
        {
            return _sessions.Where(o => o.Player == player).ToList();
        }

        // The presence state of each player online (0, offline, for the others), which the backend's lists show too.
        static readonly ConcurrentDictionary<int, int> Presence = new ConcurrentDictionary<int, int>();

        public static int StatusOf(int player)
        {
            int status;
            return Presence.TryGetValue(player, out status) ? status : 0;
        }

        // The players following this one and its friends hear of a change of its presence.
        void TellStatus(int player, int status)
        {
            int[] friends;
            lock (_accounts.Lock)
            {
                var a = _accounts.ById(player);
                friends = a == null ? new int[0] : a["friends"].AsArray().Select(n => (int)Routes.Num(n)).ToArray();
            }
            foreach (var w in _sessions.Where(o => o.Watching.Contains(player) || friends.Contains(o.Player)).ToList()) Send(w, StatusChange, Ints(player, status));
        }

        void Tell(Session to, int about, Code code)
        {
            Send(to, FriendMsg, Ints(about, (int)code));
        }

        void Handle(Session s, int cmd, byte[] b)
        {
            int[] ints = Enumerable.Range(0, b.Length / 4).Select(i => BitConverter.ToInt32(b, i * 4)).ToArray();
            switch (cmd)
            {
                case Activity:
                    // The reporting player and its state (SocialState).
                    if (s.Player != ints[0]) Console.WriteLine("server: social player " + ints[0] + " connected");
                    s.Player = ints[0];
                    if (StatusOf(s.Player) != ints[1])
                    {
                        Presence[s.Player] = ints[1];
                        TellStatus(s.Player, ints[1]);
                    }
                    return;
                case Concern:
                    foreach (int id in ints) s.Watching.Add(id);
                    Send(s, StatusChange, Ints(ints.SelectMany(id => new[] { id, StatusOf(id) }).ToArray()));
                    return;
                case UnConcern:
                    foreach (int id in ints) s.Watching.Remove(id);
                    return;
                case Custom:
                    // Handed on as it was sent, to the player its first int names.
                    foreach (var to in Online(ints[0])) Send(to, CustomDown, b);
                    return;
            }
            lock (_accounts.Lock)
            {
                var me = _accounts.ById(s.Player);
                if (me == null) return;
                Friends(s, me, cmd, ints, b);
                _accounts.Save();
            }
        }

        void Friends(Session s, JsonObject me, int cmd, int[] ints, byte[] b)
        {
            switch (cmd)
            {
                case NewState:
                    // 1: this player takes no friend requests.
                    me["refuseRequests"] = ints[0] != 0;
                    Tell(s, s.Player, Code.StateOk);
                    return;
                case AddFriend:
                    {
                        var other = _accounts.ById(ints[0]);
                        bool ok = other != null && other != me && !Has(me, "friends", ints[0]) && !(bool)(other["refuseRequests"] ?? false);
                        if (ok)
                        {
                            Add(other, "invites", s.Player);
                            if (other["inviteReasons"] == null) other["inviteReasons"] = new JsonObject();
                            other["inviteReasons"][s.Player.ToString()] = Encoding.UTF8.GetString(b, 4, b.Length - 4);
                        }
                        Tell(s, ints[0], ok ? Code.InviteOk : Code.InviteFailed);
                        if (ok) foreach (var to in Online(ints[0])) Tell(to, s.Player, Code.OtherInvite);
                        return;
                    }
                case AddFriendOK:
                    {
                        var other = _accounts.ById(ints[0]);
                        bool ok = other != null && Remove(me, "invites", ints[0]);
                        if (ok)
                        {
                            Add(me, "friends", ints[0]);
                            Add(other, "friends", s.Player);
                            Remove(other, "invites", s.Player);
                        }
                        Tell(s, ints[0], ok ? Code.AgreeOk : Code.AgreeFailed);
                        if (ok) foreach (var to in Online(ints[0])) Tell(to, s.Player, Code.OtherAgree);
                        return;
                    }
                case AddFriendNO:
                    foreach (int id in ints)
                    {
                        bool ok = Remove(me, "invites", id);
                        Tell(s, id, ok ? Code.RefuseOk : Code.RefuseFailed);
                        if (ok) foreach (var to in Online(id)) Tell(to, s.Player, Code.OtherRefuse);
                    }
                    return;
                case DelFriend:
                    {
                        var other = _accounts.ById(ints[0]);
                        bool ok = other != null && Remove(me, "friends", ints[0]);
                        if (ok) Remove(other, "friends", s.Player);
                        Tell(s, ints[0], ok ? Code.DeleteOk : Code.DeleteFailed);
                        if (ok) foreach (var to in Online(ints[0])) Tell(to, s.Player, Code.OtherDelete);
                        return;
                    }
            }
        }

        static bool Has(JsonObject a, string list, int id)
        {
            return a[list].AsArray().Any(n => (int)Routes.Num(n) == id);
        }

        static void Add(JsonObject a, string list, int id)
        {
            if (!Has(a, list, id)) a[list].AsArray().Add(id);
        }

        static bool Remove(JsonObject a, string list, int id)
        {
            var n = a[list].AsArray().FirstOrDefault(x => (int)Routes.Num(x) == id);
            return n != null && a[list].AsArray().Remove(n);
        }
    }
}
