// Stand-in for the game's chat server (TCP on 127.0.0.1, port GAME_CHAT_PORT or the game's 80): ChatMessage frames
// (6-byte header, int32 room and message lengths, UTF-8 room and message), rooms joined with the PROP/PNG commands and
// left with LVE, each room's client list sent as INFO, each chat message handed to every connection in its room; the
// clients' one-byte keepalive is skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandInServer
{
    public static class ChatServer
    {
        static readonly byte[][] Headers = { new byte[] { 1, 2, 3, 4, 5, 6 }, new byte[] { 3, 4, 5, 6, 7, 8 } };
        const int HeaderSize = 14;

        class Client
        {
            public NetworkStream Stream;
            // The rooms this connection is in, with the user data it gave there (PROP).
            public readonly Dictionary<string, JsonNode> Rooms = new Dictionary<string, JsonNode>();
        }

        static readonly List<Client> clients = new List<Client>();

        public static void Start()
        {
            int port = 80;
            string env = Environment.GetEnvironmentVariable("GAME_CHAT_PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            var listener = new TcpListener(IPAddress.Loopback, port);
            try { listener.Start(); }
            catch (SocketException e)
            {
                Console.WriteLine("chat: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return;
            }
            Console.WriteLine("chat: listening on 127.0.0.1:" + port);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient tcp)
        {
            var client = new Client { Stream = tcp.GetStream() };
            lock (clients) clients.Add(client);
            var pending = new List<byte>();
            var buffer = new byte[10240];
            try
            {
                int n;
                while ((n = client.Stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.AddRange(buffer.Take(n));
                    string room, message;
                    while (Next(pending, out room, out message)) Handle(client, room, message);
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException) { }
            finally
            {
                string[] rooms;
                lock (clients)
                {
                    clients.Remove(client);
                    rooms = client.Rooms.Keys.ToArray();
                }
                foreach (string r in rooms) Info(r);
                tcp.Close();
            }
        }

        /// <summary>Takes the first whole frame off the bytes received; what is no frame's start (the keepalive byte) is dropped.</summary>
        static bool Next(List<byte> pending, out string room, out string message)
        {
            room = message = null;
            while (pending.Count > 0)
            {
                int count = Math.Min(pending.Count, Headers[0].Length);
                if (!Headers.Any(h => pending.Take(count).SequenceEqual(h.Take(count))))
                {
                    pending.RemoveAt(0);
                    continue;
                }
                if (pending.Count < HeaderSize) return false;
                byte[] head = pending.Take(HeaderSize).ToArray();
                int roomSize = BitConverter.ToInt32(head, 6), messageSize = BitConverter.ToInt32(head, 10);
                if (pending.Count < HeaderSize + roomSize + messageSize) return false;
                byte[] frame = pending.Take(HeaderSize + roomSize + messageSize).ToArray();
                room = Encoding.UTF8.GetString(frame, HeaderSize, roomSize);
                message = Encoding.UTF8.GetString(frame, HeaderSize + roomSize, messageSize);
                pending.RemoveRange(0, frame.Length);
                return true;
            }
            return false;
        }

        static byte[] Frame(string room, string message)
        {
            byte[] r = Encoding.UTF8.GetBytes(room), m = Encoding.UTF8.GetBytes(message);
            return Headers[0].Concat(BitConverter.GetBytes(r.Length)).Concat(BitConverter.GetBytes(m.Length)).Concat(r).Concat(m).ToArray();
        }

        static void Handle(Client client, string room, string message)
        {
            JsonObject json = null;
            try { json = JsonNode.Parse(message) as JsonObject; }
            catch (Exception) { }
            string command = json != null && json["command"] != null ? (string)json["command"] : null;
            if (command == null)
            {
                Send(room, Frame(room, message));
                return;
            }
            lock (clients)
            {
                if (command == "PROP") client.Rooms[room] = json["value"]?.DeepClone() ?? new JsonObject();
                else if (command == "PNG" && !client.Rooms.ContainsKey(room)) client.Rooms[room] = new JsonObject();
                else if (command == "LVE") client.Rooms.Remove(room);
                else return;
            }
            Info(room);
        }

        /// <summary>The room's clients (the user data each gave) to everyone in it.</summary>
        static void Info(string room)
        {
            JsonArray list;
            lock (clients) list = new JsonArray(clients.Where(c => c.Rooms.ContainsKey(room)).Select(c => c.Rooms[room].DeepClone()).ToArray());
            Send(room, Frame(room, new JsonObject { ["command"] = "INFO", ["clients"] = list }.ToJsonString()));
        }

        static void Send(string room, byte[] frame)
        {
            Client[] to;
            lock (clients) to = clients.Where(c => c.Rooms.ContainsKey(room)).ToArray();
            foreach (var c in to)
            {
                try { lock (c) c.Stream.Write(frame, 0, frame.Length); }
                catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) { }
            }
        }
    }
}
