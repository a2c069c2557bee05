// Network handler for HTTP, WebSocket and UDP channels by name; network work runs on tasks, results and events are delivered on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using U2;

public class NetHandler
{
    /// <summary>
    /// The single instance that the Pump component drives every frame.
    /// </summary>
    public static readonly NetHandler Instance = new NetHandler();

    public static event Action<string, float> OnConnected;
    public static event Action<string, float> OnConnectionFailed;
    public static event Action<string, string> OnConnectionDropped;
    public static event Action<string> OnDisconnected;
    public static event Action<string, float> OnReConnected;
    public static event Action<string, int> OnTryReConnected;
    public static event Action<string, string> OnReceiveStats;

    /// <summary>
    /// Number of reopen attempts after an unplanned drop, with one second between failed attempts.
    /// </summary>
    const int ReconnectTries = 3;
    /// <summary>
    /// A stopwatch can be read from worker tasks, where the durations passed to the connection
    /// events are measured in seconds.
    /// </summary>
    static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
    static float Now { get { return (float)Clock.Elapsed.TotalSeconds; } }

    /// <summary>
    /// Per-name connection state; closedBySelf and a cancelled cts mark a deliberate end, so RunWs
    /// stops instead of reconnecting.
    /// </summary>
    class Ws
    {
        public string url;
        public ClientWebSocket socket;
        public CancellationTokenSource cts = new CancellationTokenSource();
        public bool closedBySelf;
    }

    /// <summary>
    /// Actions posted from network tasks, run in order on the main thread by onUpdate.
    /// </summary>
    readonly ConcurrentQueue<Action> _mainThread = new ConcurrentQueue<Action>();
    /// <summary>
    /// Header sets keyed by channel and request type joined with a slash, e.g.
    /// "game/PostDate_POST".
    /// </summary>
    readonly Dictionary<string, Dictionary<string, string>> _headers = new Dictionary<string, Dictionary<string, string>>();
    readonly Dictionary<string, Ws> _ws = new Dictionary<string, Ws>();
    readonly Dictionary<string, UdpClient> _udp = new Dictionary<string, UdpClient>();
    HttpClient _http;
    CancellationTokenSource _httpCts = new CancellationTokenSource();
    bool _pumpMade;

    class Pump : MonoBehaviour
    {
        void Update() { Instance.onUpdate(); }
    }

    public void onStart()
    {
        // Creating the pump more than once is prevented; until it exists no callback or event is
        // ever delivered, and it creates a GameObject, so it must run on the main thread.
        if (_pumpMade) return;
        _pumpMade = true;
        var go = new GameObject("NetHandler");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<Pump>();
    }

    public void onUpdate()
    {
        Action a;
        while (_mainThread.TryDequeue(out a)) a();
    }

    void Post(Action a) { _mainThread.Enqueue(a); }

    public void onAppPause(bool paused) { }

    public void onAppQuit()
    {
        // The keys are copied because each disconnect removes its entry from the dictionary being
        // walked.
        foreach (var name in new List<string>(_ws.Keys)) DisconnectWs(name);
        foreach (var name in new List<string>(_udp.Keys)) disconnectUdp(name);
        disConnectHttp();
    }

    #region HTTP
    public void StartHttp()
    {
        onStart();
        // One client with a 20 second timeout is shared by every request.
        if (_http == null) _http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    }

    public void disConnectHttp()
    {
        // In-flight requests are cancelled and report -1 with the error text; a new source is made
        // so later requests do not start already cancelled.
        _httpCts.Cancel();
        _httpCts = new CancellationTokenSource();
    }

    Dictionary<string, string> HeadersOf(string channel, EHttpType type)
    {
        Dictionary<string, string> h;
        string key = channel + "/" + type;
        if (!_headers.TryGetValue(key, out h)) _headers[key] = h = new Dictionary<string, string>();
        return h;
    }

    public void ClearHttpHeader(string channel, EHttpType type) { HeadersOf(channel, type).Clear(); }

    public void AddHttpHeader(string channel, EHttpType type, string name, string value) { HeadersOf(channel, type)[name] = value; }

    public void postImmediateHttpTask(string channel, EHttpType type, string url, string body, Action<HttpResponse> callback)
    {
        // A null or empty body sends zero bytes.
        byte[] data = string.IsNullOrEmpty(body) ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(body);
        postImmediateHttpTask(channel, type, url, data, data.Length, callback);
    }

    public void postImmediateHttpTask(string channel, EHttpType type, string url, byte[] data, int length, Action<HttpResponse> callback)
    {
        StartHttp();
        // Only PostDate_POST sends a POST with a body; every other type is a GET and its data is
        // ignored.
        var msg = new HttpRequestMessage(type == EHttpType.PostDate_POST ? HttpMethod.Post : HttpMethod.Get, url);
        if (type == EHttpType.PostDate_POST) msg.Content = new ByteArrayContent(data ?? new byte[0], 0, length);
        // Headers the request rejects, such as Content-Type, are put on the content instead; a GET
        // has no content, so such headers are dropped.
        foreach (var h in HeadersOf(channel, type))
            if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
        string guid = Guid.NewGuid().ToString();
        // The token is taken now, so a later disConnectHttp cancels this request but not ones
        // started after it.
        CancellationToken token = _httpCts.Token;
        Task.Run(async () =>
        {
            var resp = new HttpResponse { szReqTaskGuid = guid, aContent = new byte[0], szErrorStr = string.Empty };
            try
            {
                using (var r = await _http.SendAsync(msg, token))
                {
                    resp.aContent = await r.Content.ReadAsByteArrayAsync();
                    // The HTTP status code; transport errors, timeouts and cancellation give -1
                    // with the exception message.
                    resp.lResultCode = (long)(int)r.StatusCode;
                    resp.bSuc = r.IsSuccessStatusCode;
                    if (!resp.bSuc) resp.szErrorStr = r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                resp.lResultCode = -1L;
                resp.bSuc = false;
                resp.szErrorStr = e.Message;
            }
            resp.nContentLen = resp.aContent.Length;
            // The callback runs exactly once per request, always on the main thread.
            Post(() => { if (callback != null) callback(resp); });
        });
    }
    #endregion

    #region WebSocket
    public void ConnectWs(string url, string name)
    {
        onStart();
        // An existing connection of the same name is closed first and marked as self-closed, so
        // its loop ends without reconnecting.
        DisconnectWs(name);
        var ws = new Ws { url = url };
        _ws[name] = ws;
        // The task holds this Ws object, so it keeps working on it even after the name is mapped
        // to a newer one.
        Task.Run(() => RunWs(name, ws));
    }

    async Task<bool> OpenWs(Ws ws)
    {
        // A fresh ClientWebSocket is made for every attempt, since one cannot connect again after
        // closing or failing.
        ws.socket = new ClientWebSocket();
        try
        {
            await ws.socket.ConnectAsync(new Uri(ws.url), ws.cts.Token);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    async Task RunWs(string name, Ws ws)
    {
        float start = Now;
        if (!await OpenWs(ws))
        {
            Post(() => { if (OnConnectionFailed != null) OnConnectionFailed(name, Now - start); });
            return;
        }
        Post(() => { if (OnConnected != null) OnConnected(name, Now - start); });
        while (true)
        {
            string reason = await ReceiveWs(name, ws);
            if (ws.closedBySelf || ws.cts.IsCancellationRequested)
            {
                // A socket that a new connection of the same name replaced ends without a word: the new one is the link now.
                Post(() => { Ws now; if (_ws.TryGetValue(name, out now) && now != ws) return; if (OnDisconnected != null) OnDisconnected(name); });
                return;
            }
            bool back = false;
            // Example: three failures send OnTryReConnected with 1, 2 and 3, wait one second after
            // each, then report OnConnectionDropped with the reason from the receive that ended; a
            // success returns to receiving.
            for (int i = 1; i <= ReconnectTries && !back; i++)
            {
                int n = i;
                Post(() => { if (OnTryReConnected != null) OnTryReConnected(name, n); });
                float t = Now;
                back = await OpenWs(ws);
                if (back) Post(() => { if (OnReConnected != null) OnReConnected(name, Now - t); });
                else await Task.Delay(1000);
            }
            if (!back)
            {
                Post(() => { if (OnConnectionDropped != null) OnConnectionDropped(name, reason); });
                return;
            }
        }
    }

    // Reads frames until the socket ends; returns why it ended.
    async Task<string> ReceiveWs(string name, Ws ws)
    {
        // Frames are read in 64 KB chunks and collected in message until EndOfMessage, so a
        // message may span several reads.
        var buffer = new byte[64 * 1024];
        var message = new List<byte>();
        try
        {
            while (ws.socket.State == WebSocketState.Open)
            {
                var r = await ws.socket.ReceiveAsync(new ArraySegment<byte>(buffer), ws.cts.Token);
                if (r.MessageType == WebSocketMessageType.Close) return "closed by server";
                for (int i = 0; i < r.Count; i++) message.Add(buffer[i]);
                if (r.EndOfMessage)
                {
                    // Only complete messages are delivered, each as its own array.
                    Deliver(name, message.ToArray());
                    message.Clear();
                }
            }
            // Leaving the Open state without an exception reports the state name as the reason.
            return ws.socket.State.ToString();
        }
        catch (Exception e)
        {
            // Cancellation by DisconnectWs also ends here, with the exception message as the
            // reason.
            return e.Message;
        }
    }

    public void postWsTask(string name, byte[] data, int length)
    {
        Ws ws;
        // Data sent to an unknown or not-open connection is dropped without notice.
        if (!_ws.TryGetValue(name, out ws) || ws.socket == null || ws.socket.State != WebSocketState.Open) return;
        // Only the first length bytes are copied, so the caller may reuse its buffer at once.
        var copy = new byte[length];
        Array.Copy(data, copy, length);
        // The lock keeps sends on one connection one at a time, and the caller blocks until the
        // frame is sent.
        lock (ws) ws.socket.SendAsync(new ArraySegment<byte>(copy), WebSocketMessageType.Binary, true, ws.cts.Token).Wait();
    }

    public void OnWsClosedBySelf(string name)
    {
        Ws ws;
        // The entry stays; the flag only makes the next end of the socket report OnDisconnected
        // instead of reconnecting.
        if (_ws.TryGetValue(name, out ws)) ws.closedBySelf = true;
    }

    public void DisconnectWs(string name)
    {
        Ws ws;
        if (!_ws.TryGetValue(name, out ws)) return;
        // Removing the entry first means the loop's final check finds no entry, or a newer one,
        // for this name: OnDisconnected is raised only in the first case.
        _ws.Remove(name);
        ws.closedBySelf = true;
        ws.cts.Cancel();
        // Abort ends a pending receive at once instead of waiting for a close handshake.
        if (ws.socket != null) ws.socket.Abort();
    }
    #endregion

    #region UDP
    public void connectUdp(string ip, int port, string name)
    {
        onStart();
        disconnectUdp(name);
        var udp = new UdpClient();
        // Connecting fixes the remote endpoint, so Send needs no address and only datagrams from
        // that peer are received.
        udp.Connect(ip, port);
        _udp[name] = udp;
        // The loop ends when Close makes ReceiveAsync throw; that error is ignored.
        Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    var r = await udp.ReceiveAsync();
                    Deliver(name, r.Buffer);
                }
            }
            catch (Exception) { }
        });
    }

    public void postUdpTask(string name, byte[] data, int length)
    {
        UdpClient udp;
        if (_udp.TryGetValue(name, out udp))
        {
            // The send is synchronous on the caller's thread; a failure is logged, not thrown.
            try { udp.Send(data, length); }
            catch (Exception e) { Debug.LogError("udp send failed: " + e.Message); }
        }
    }

    public void disconnectUdp(string name)
    {
        UdpClient udp;
        if (!_udp.TryGetValue(name, out udp)) return;
        _udp.Remove(name);
        udp.Close();
    }
    #endregion

    // Received data goes to ReceiveSocketData.OnReceivedData on the main thread.
    void Deliver(string name, byte[] data)
    {
        // The arrival time is taken in Unix milliseconds before queuing, so the main-thread delay
        // does not shift it.
        long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Post(() => ReceiveSocketData.Receive(name, data, time));
    }
}
