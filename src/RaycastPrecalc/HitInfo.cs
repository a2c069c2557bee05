// GENERATED SKELETON (RaycastPrecalc) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace RaycastPrecalc
{
    public partial struct HitInfo
    {
        public float distance;
        public UnityEngine.Vector3 normal;
        public UnityEngine.Vector3 point;
        public short triangleID;
    }
}

