// GENERATED SKELETON (UnityEngine.UnityWebRequestModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Networking
{
    public partial class DownloadHandler : System.IDisposable
    {
        public byte[] data { get; set; }
        public string text { get; set; }
        public void Dispose() { }
    }
}

