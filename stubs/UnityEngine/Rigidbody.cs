// GENERATED SKELETON (UnityEngine.PhysicsModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public partial class Rigidbody : UnityEngine.Component
    {
        public UnityEngine.Vector3 angularVelocity { get; set; }
        public virtual UnityEngine.Vector3 GetPointVelocity(UnityEngine.Vector3 worldPoint) { return default; }
        public float mass { get; set; }
        public virtual void MovePosition(UnityEngine.Vector3 position) { }
        public virtual void MoveRotation(UnityEngine.Quaternion rot) { }
        public UnityEngine.Vector3 position { get; set; }
        public UnityEngine.Quaternion rotation { get; set; }
        public UnityEngine.Vector3 velocity { get; set; }
    }
}

