// Stand-in for UnityEngine.ContactPoint (PhysicsModule): one point of a collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider otherCollider)
        {
            this.point = point;
            this.normal = normal;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider otherCollider { get; }
    }
}
