// Stand-in for UnityEngine.Networking.DownloadHandler: holds the body a request received.
using System;
using System.Text;
namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? "" : Encoding.UTF8.GetString(m_Data); } }
        public void Dispose() { }
    }
}
