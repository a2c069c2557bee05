// Stand-in for UnityEngine.Networking.UploadHandler: the body a request sends.
using System;
namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] data;
        public void Dispose() { }
    }
}
