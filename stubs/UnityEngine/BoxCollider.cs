// Stand-in for UnityEngine.BoxCollider (PhysicsModule): a unit box around its transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
    }
}
