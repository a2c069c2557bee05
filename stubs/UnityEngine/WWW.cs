// GENERATED SKELETON (UnityEngine.UnityWebRequestWWWModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class WWW : UnityEngine.CustomYieldInstruction, System.IDisposable
    {
        public WWW(string url) { }
        public byte[] bytes { get; set; }
        public string error { get; set; }
        public bool isDone { get; set; }
        public Dictionary<string, string> responseHeaders { get; set; }
        public string text { get; set; }
        public void Dispose() { }
    }
}

