// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer: keeps the received body in memory.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
