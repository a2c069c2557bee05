// Stand-in for UnityEngine.Physics (PhysicsModule): queries against the bounds of the enabled colliders in the scene.
namespace UnityEngine
{
    public class Physics
    {
        // True if the segment start-end passes through an enabled collider's bounds.
        public static bool Linecast(Vector3 start, Vector3 end)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && SegmentHitsBox(start, end, c.bounds.min, c.bounds.max)) return true;
            }
            return false;
        }

        private static bool SegmentHitsBox(Vector3 a, Vector3 b, Vector3 min, Vector3 max)
        {
            float t0 = 0f, t1 = 1f;
            return Slab(a.x, b.x - a.x, min.x, max.x, ref t0, ref t1)
                && Slab(a.y, b.y - a.y, min.y, max.y, ref t0, ref t1)
                && Slab(a.z, b.z - a.z, min.z, max.z, ref t0, ref t1);
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float t0, ref float t1)
        {
            if (System.Math.Abs(dir) < 1e-8f) return origin >= min && origin <= max;
            float ta = (min - origin) / dir, tb = (max - origin) / dir;
            if (ta > tb) { float t = ta; ta = tb; tb = t; }
            if (ta > t0) t0 = ta;
            if (tb < t1) t1 = tb;
            return t0 <= t1;
        }
    }
}
