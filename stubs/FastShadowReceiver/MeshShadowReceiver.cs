// Stand-in for Fast Shadow Receiver: MeshShadowReceiver, keeps the shadow-atlas cell (uvID in a uvWidthCount x uvHeightCount grid).
namespace FastShadowReceiver
{
    public class MeshShadowReceiver : ReceiverBase
    {
        public int uvID;
        public int uvWidthCount = 1;
        public int uvHeightCount = 1;
    }
}
