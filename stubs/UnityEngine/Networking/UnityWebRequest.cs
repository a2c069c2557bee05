// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP (HttpClient) on a worker task; results appear on the main thread when done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        bool m_Sent;

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() }; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes { get; private set; }
        /// <summary>
        /// Headers can be set at any time here, while Unity throws once the request has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public AsyncOperation Send() { return SendWebRequest(); }
        public AsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent");
            m_Sent = true;
            Task<WebFetch.Result> task = WebFetch.Start(method, url, uploadHandler != null ? uploadHandler.data : null, m_Headers, timeout);
            return new AsyncOperation(() =>
            {
                if (!task.IsCompleted) return false;
                WebFetch.Result r = task.Result;
                responseCode = r.code;
                isError = r.networkError != null;
                error = r.networkError ?? (r.code >= 400 ? r.statusLine : null);
                if (r.data != null)
                {
                    // downloadedBytes, responseCode and the handler's data are filled only once
                    // the whole response is in, while Unity updates them as the download runs.
                    downloadedBytes = (ulong)r.data.Length;
                    if (downloadHandler != null) downloadHandler.m_Data = r.data;
                }
                isDone = true;
                return true;
            });
        }

        /// <summary>
        /// Dispose does nothing here, so a request still in flight runs to its end, while Unity's
        /// Dispose aborts it and releases its handlers.
        /// </summary>
        public void Dispose() { }
    }

    // The HTTP (or file://) fetch behind UnityWebRequest and WWW; runs off the main thread and touches no engine state.
    internal static class WebFetch
    {
        internal class Result
        {
            public int code;
            public byte[] data;
            public string networkError, statusLine;
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static int s_InFlight;

        // Waits (at most maxMs) for the requests already sent to be answered.
        internal static void Drain(int maxMs)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (Volatile.Read(ref s_InFlight) > 0 && clock.ElapsedMilliseconds < maxMs) Thread.Sleep(10);
        }

        internal static Task<Result> Start(string method, string url, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
        {
            var sendHeaders = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());
            Interlocked.Increment(ref s_InFlight);
            return Task.Run(async () =>
            {
                try { return await Fetch(method, url, body, sendHeaders, timeoutSeconds); }
                finally { Interlocked.Decrement(ref s_InFlight); }
            });
        }

        static async Task<Result> Fetch(string method, string url, byte[] body, Dictionary<string, string> sendHeaders, int timeoutSeconds)
        {
            {
                var r = new Result();
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { r.networkError = "Cannot resolve destination host"; return r; }
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath)) { r.networkError = "Cannot connect to destination host"; return r; }
                    r.data = File.ReadAllBytes(uri.LocalPath);
                    r.code = 200;
                    r.statusLine = "HTTP/1.1 200 OK";
                    r.headers["STATUS"] = r.statusLine;
                    return r;
                }
                using (var cts = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
                using (var msg = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null) msg.Content = new ByteArrayContent(body);
                    foreach (KeyValuePair<string, string> h in sendHeaders)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    try
                    {
                        using (HttpResponseMessage resp = await client.SendAsync(msg, cts.Token))
                        {
                            r.data = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                            r.code = (int)resp.StatusCode;
                            r.statusLine = "HTTP/" + resp.Version.ToString(2) + " " + r.code + " " + resp.ReasonPhrase;
                            r.headers["STATUS"] = r.statusLine;
                            foreach (var h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                            foreach (var h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        }
                    }
                    catch (OperationCanceledException) { r.networkError = "Request timeout"; }
                    catch (HttpRequestException) { r.networkError = "Cannot connect to destination host"; }
                    catch (Exception e) { r.networkError = e.Message; }
                }
                return r;
            }
        }
    }
}
