// Stand-in for UnityEngine.Collision (PhysicsModule): a contact between two colliders (nothing simulates physics here).
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public Vector3 impulse { get; internal set; }
    }
}
