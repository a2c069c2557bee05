// Stand-in for UnityEngine.Physics (PhysicsModule): queries against the bounds of the enabled colliders in the scene;
// after each fixed step, a trigger whose bounds come to overlap another collider's (one of the two on a Rigidbody) sends
// OnTriggerEnter to both sides, once per entry, as Unity does. There is no other simulation.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Physics
    {
        // The trigger contacts of the last step, each pair in the order the scene's objects were made.
        private static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        internal static void Simulate()
        {
            List<Collider> all = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) all.Add(c);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (s_Touching.Contains((a, b))) continue;
                    Enter(a, ra, b);
                    Enter(b, rb, a);
                }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        // The message goes to the collider's object and to its body's object.
        private static void Enter(Collider self, Rigidbody body, Collider other)
        {
            self.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }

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
