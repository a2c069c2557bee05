// GENERATED SKELETON (UnityEngine.UnityWebRequestModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine.Networking
{
    public sealed partial class UploadHandlerRaw : UnityEngine.Networking.UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { }
    }
}

