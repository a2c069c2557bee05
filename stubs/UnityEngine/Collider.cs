// Stand-in for UnityEngine.Collider (PhysicsModule): a shape in the world; bounds is the world box of its points; a trigger reports what enters it (Physics).
using System.Collections.Generic;
namespace UnityEngine
{
    public class Collider : Component
    {
        private static readonly Vector3[] s_UnitBox =
        {
            new Vector3(-.5f, -.5f, -.5f), new Vector3(.5f, -.5f, -.5f), new Vector3(-.5f, .5f, -.5f), new Vector3(.5f, .5f, -.5f),
            new Vector3(-.5f, -.5f, .5f), new Vector3(.5f, -.5f, .5f), new Vector3(-.5f, .5f, .5f), new Vector3(.5f, .5f, .5f)
        };

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The body the collider moves with: a Rigidbody on its object or above it.
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The shape's points in local space: a unit box unless a subclass has a mesh.
        internal virtual IList<Vector3> LocalPoints()
        {
            return s_UnitBox;
        }

        public Bounds bounds
        {
            get
            {
                IList<Vector3> points = LocalPoints();
                Vector3 p0 = transform.TransformPoint(points.Count > 0 ? points[0] : Vector3.zero);
                Vector3 min = p0, max = p0;
                foreach (Vector3 lp in points)
                {
                    Vector3 p = transform.TransformPoint(lp);
                    min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
                    max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
