// Result of a precalculated raycast against the track mesh: hit point, normal, distance and triangle.
using UnityEngine;

namespace RaycastPrecalc
{
    public struct HitInfo
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public int triangleID;
    }
}
