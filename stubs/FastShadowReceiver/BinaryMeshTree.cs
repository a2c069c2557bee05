// Stand-in for Fast Shadow Receiver: BinaryMeshTree, the baked search tree of a scene's shadow-receiving mesh.
namespace FastShadowReceiver
{
    public class BinaryMeshTree : UnityEngine.ScriptableObject
    {
    }
}
