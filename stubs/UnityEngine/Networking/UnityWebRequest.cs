// GENERATED SKELETON (UnityEngine.UnityWebRequestModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : System.IDisposable
    {
        public UnityWebRequest(string url) { }
        public static UnityEngine.Networking.UnityWebRequest Get(string uri) { return default; }
        public const string kHttpVerbGET = "";
        public virtual void Dispose() { }
        public ulong downloadedBytes { get; set; }
        public UnityEngine.Networking.DownloadHandler downloadHandler { get; set; }
        public string error { get; set; }
        public bool isDone { get; set; }
        public bool isError { get; set; }
        public string method { get; set; }
        public virtual UnityEngine.AsyncOperation Send() { return default; }
        public int timeout { get; set; }
        public UnityEngine.Networking.UploadHandler uploadHandler { get; set; }
    }
}

