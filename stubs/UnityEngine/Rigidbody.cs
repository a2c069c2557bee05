// Stand-in for UnityEngine.Rigidbody (PhysicsModule): keeps velocities and mass; moves set the transform (no simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;

        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // Velocity of a point of the body: linear plus angular (about the body's position).
        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position);
        }
    }
}
