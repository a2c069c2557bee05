// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Collision
    {
        public UnityEngine.ContactPoint[] contacts { get; set; }
        public UnityEngine.Vector3 impulse { get; set; }
    }
}

