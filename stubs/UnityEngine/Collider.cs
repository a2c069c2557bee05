// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Collider : UnityEngine.Component
    {
        public UnityEngine.Bounds bounds { get; set; }
        public bool enabled { get; set; }
    }
}

