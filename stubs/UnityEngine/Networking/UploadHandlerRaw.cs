// Stand-in for UnityEngine.Networking.UploadHandlerRaw: sends the given bytes as the body.
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
