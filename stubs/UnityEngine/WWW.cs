// Stand-in for UnityEngine.WWW: a GET by real HTTP (or file://) that a coroutine can yield on until it is done.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<WebFetch.Result> m_Task;
        WebFetch.Result m_Result;

        public WWW(string url)
        {
            this.url = url;
            m_Task = WebFetch.Start("GET", url, null, null, 0);
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone
        {
            get
            {
                if (m_Result == null && m_Task.IsCompleted) m_Result = m_Task.Result;
                return m_Result != null;
            }
        }
        public string error
        {
            get
            {
                if (!isDone) return null;
                return m_Result.networkError ?? (m_Result.code >= 400 ? m_Result.statusLine.Substring(m_Result.statusLine.IndexOf(' ') + 1) : null);
            }
        }
        public byte[] bytes { get { return isDone && m_Result.data != null ? m_Result.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders
        {
            get { return isDone ? m_Result.headers : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
        }
        /// <summary>
        /// Dispose does nothing in this stub, so the fetch task runs on, whereas Unity's WWW
        /// disposes its underlying request here.
        /// </summary>
        public void Dispose() { }
    }
}
