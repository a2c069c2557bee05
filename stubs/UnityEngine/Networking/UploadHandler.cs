// GENERATED SKELETON (UnityEngine.UnityWebRequestModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Networking
{
    public partial class UploadHandler : System.IDisposable
    {
        public void Dispose() { }
    }
}

