// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial struct ContactPoint
    {
        public UnityEngine.Vector3 normal { get; set; }
        public UnityEngine.Collider otherCollider { get; set; }
        public UnityEngine.Vector3 point { get; set; }
    }
}

