// TCP client of the social platform: framed packets (6-int header, body, tail), listeners by command, presence beats.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace CyvaVik
{
    public class SocialClient : SingletonMono<SocialClient>
    {
        /// <summary>
        /// Handlers get only the packet body, without header or tail.
        /// </summary>
        public delegate void EventHandler(byte[] bytes);

        public static event System.Action OnInit;
        public static event System.Action<int, bool> OnSendTcpData;
        public static event System.Action<int, int> OnSocialAct;
        public static event System.Action OnSocialTcpConn;

        public bool IsConnect;

        /// <summary>
        /// One multicast delegate per command, called from Update.
        /// </summary>
        readonly Dictionary<int, EventHandler> _listeners = new Dictionary<int, EventHandler>();
        /// <summary>
        /// Filled by the receive thread and emptied by Update, always under _lock.
        /// </summary>
        readonly Queue<KeyValuePair<int, byte[]>> _received = new Queue<KeyValuePair<int, byte[]>>();
        /// <summary>
        /// Packets sent while disconnected; Update writes them in order once a connection comes up,
        /// then empties the list.
        /// </summary>
        readonly List<KeyValuePair<int, byte[]>> _pending = new List<KeyValuePair<int, byte[]>>();
        readonly object _lock = new object();
        TcpClient _client;
        NetworkStream _stream;
        Thread _thread;
        /// <summary>
        /// Set by the background thread and read by Update each frame; volatile keeps those reads
        /// current.
        /// </summary>
        volatile bool _connected, _connecting, _justConnected, _lost;
        bool _inited;
        /// <summary>
        /// Raised before each write, so the first packet sent carries key 1 and the count keeps
        /// rising across reconnects.
        /// </summary>
        int _key;
        /// <summary>
        /// Times on realtimeSinceStartup: the earliest next connect attempt and the next presence
        /// beat.
        /// </summary>
        float _retryAt, _actAt;

        void Start()
        {
            // Until this runs Update does nothing, so no connection is tried before the OnInit
            // listeners have run.
            _inited = true;
            if (OnInit != null) OnInit();
        }

        public void AddListener(int cmd, EventHandler handler)
        {
            EventHandler h;
            // A missing command leaves h null, and null plus the handler is just the handler.
            _listeners.TryGetValue(cmd, out h);
            _listeners[cmd] = h + handler;
        }

        public void RemoveListener(int cmd, EventHandler handler)
        {
            EventHandler h;
            if (_listeners.TryGetValue(cmd, out h))
            {
                h -= handler;
                // The entry goes away with its last handler, and Update then drops packets of that
                // command.
                if (h == null) _listeners.Remove(cmd); else _listeners[cmd] = h;
            }
        }

        // Sends one framed packet; when not connected, queued packets (queue = true) go out on the next connect.
        public bool Send(int cmd, byte[] data, bool queue = true)
        {
            // When disconnected with queue false, nothing is stored and false comes back;
            // OnSendTcpData hears the result either way.
            bool ok = false;
            if (_connected)
            {
                ok = Write(cmd, data);
            }
            else if (queue)
            {
                _pending.Add(new KeyValuePair<int, byte[]>(cmd, data));
                // A queued packet counts as sent, though it is written only after the next
                // connect.
                ok = true;
            }
            if (OnSendTcpData != null) OnSendTcpData(cmd, ok);
            return ok;
        }

        bool Write(int cmd, byte[] data)
        {
            byte[] packet = Frame(cmd, ++_key, data);
            try
            {
                _stream.Write(packet, 0, packet.Length);
                return true;
            }
            catch (Exception e)
            {
                SocialConfig.LogRed("social send failed: {0}", e.Message);
                // A failed write marks the connection lost; the next Update closes it and a
                // reconnect can follow.
                _lost = true;
                return false;
            }
        }

        // One packet: the header (flag, body length, command, game id, version, key), the body, the tail flag.
        static byte[] Frame(int cmd, int key, byte[] data)
        {
            // A null body goes out as an empty one with length 0.
            data = data ?? new byte[0];
            return BytesUtil.ToBytes(SocialConfig.HEADER_FLAG_VALUE, data.Length, cmd, SocialConfig.GameID, SocialConfig.Version, key, data, SocialConfig.TAILER_FLAG_VALUE);
        }

        // Reads one packet; false at the end of the stream or on a packet whose flags are wrong.
        static bool ReadFrame(Stream stream, out int cmd, out byte[] body)
        {
            cmd = 0;
            body = null;
            byte[] header = new byte[SocialConfig.HEADER_LENTH];
            if (!ReadFull(stream, header)) return false;
            int i = 0;
            // Only flag, length and command are read; the rest of the header is skipped.
            int flag = header.Read<int>(ref i);
            int len = header.Read<int>(ref i);
            cmd = header.Read<int>(ref i);
            // A wrong header flag or a negative length ends reading, and the caller then treats
            // the connection as lost.
            if (flag != SocialConfig.HEADER_FLAG_VALUE || len < 0) return false;
            body = new byte[len];
            byte[] tail = new byte[SocialConfig.TAILER_LENTH];
            if (!ReadFull(stream, body) || !ReadFull(stream, tail)) return false;
            int t = 0;
            // The packet is accepted only when the tail's first int matches the tail flag.
            return tail.Read<int>(ref t) == SocialConfig.TAILER_FLAG_VALUE;
        }

        void Update()
        {
            if (!_inited) return;
            // A lost connection is closed first, so the same frame can start a reconnect once the
            // old thread has finished.
            if (_lost) Close();
            // Reconnects wait for login and for no attempt to be running, and come at most once
            // every 5 seconds.
            if (!_connected && !_connecting && Backend.HasLoggedIn && Time.realtimeSinceStartup >= _retryAt)
            {
                _retryAt = Time.realtimeSinceStartup + 5f;
                _connecting = true;
                _thread = new Thread(ConnectAndReceive) { IsBackground = true };
                // The host is resolved on the main thread and handed to the thread as its
                // parameter.
                _thread.Start(Backend.GetIPFromDns(SocialConfig.host));
            }
            // Once a connect succeeds, the pending packets are written from the main thread in the
            // order they were queued, and the first presence beat is set one ActiveCyc ahead.
            if (_justConnected)
            {
                _justConnected = false;
                IsConnect = true;
                foreach (var p in _pending) Write(p.Key, p.Value);
                _pending.Clear();
                _actAt = Time.realtimeSinceStartup + SocialConfig.ActiveCyc;
                if (OnSocialTcpConn != null) OnSocialTcpConn();
            }
            if (_connected && Time.realtimeSinceStartup >= _actAt)
            {
                _actAt = Time.realtimeSinceStartup + SocialConfig.ActiveCyc;
                // Presence beat: while connected, listeners get the player's ID and the social
                // player's ActState every ActiveCyc.
                if (OnSocialAct != null) OnSocialAct(MyPlayer.Me.ID, Singleton<ZalreTra.SocialPlayer>.Instance.ActState);
            }
            while (true)
            {
                KeyValuePair<int, byte[]> msg;
                lock (_lock)
                {
                    // Only one message is taken per lock, so handlers run outside the lock and
                    // never hold up the receive thread.
                    if (_received.Count == 0) break;
                    msg = _received.Dequeue();
                }
                EventHandler h;
                // Messages whose command has no listener are dropped.
                if (_listeners.TryGetValue(msg.Key, out h) && h != null) h(msg.Value);
            }
        }

        // The platform's address: SocialConfig's host through the backend's domain table; its port, unless
        // GAME_SOCIAL_PORT sets another (two stand-ins on one machine).
        void ConnectAndReceive(object host)
        {
            try
            {
                string port = Environment.GetEnvironmentVariable("GAME_SOCIAL_PORT");
                var client = new TcpClient();
                // A GAME_SOCIAL_PORT that is not a number makes int.Parse throw; the catch logs it
                // and the connection counts as lost.
                client.Connect((string)host, string.IsNullOrEmpty(port) ? SocialConfig.port : int.Parse(port));
                // Client and stream are set before _connected, so Write never sees a connected
                // state without a stream.
                _client = client;
                _stream = client.GetStream();
                _connected = true;
                _justConnected = true;
                int cmd;
                byte[] body;
                // Blocks on the socket until the stream ends or a packet is malformed.
                while (ReadFrame(_stream, out cmd, out body))
                {
                    lock (_lock) _received.Enqueue(new KeyValuePair<int, byte[]>(cmd, body));
                }
            }
            catch (Exception e)
            {
                SocialConfig.LogRed("social connection: {0}", e.Message);
            }
            // Every exit, normal or by exception, marks the connection lost and lets Update try
            // again.
            _lost = true;
            _connecting = false;
        }

        static bool ReadFull(Stream stream, byte[] buf)
        {
            int off = 0;
            while (off < buf.Length)
            {
                // Read may return fewer bytes than asked, so it loops; 0 means the peer closed the
                // stream.
                int n = stream.Read(buf, off, buf.Length - off);
                if (n <= 0) return false;
                off += n;
            }
            return true;
        }

        void Close()
        {
            _lost = false;
            _connected = false;
            // With _connected cleared, later Sends are queued again.
            IsConnect = false;
            // Closing the client also ends the receive thread's blocked read.
            if (_client != null) _client.Close();
            _client = null;
        }

        void OnDestroy()
        {
            // Closes the socket when the object goes away.
            Close();
        }
    }
}
