// GENERATED SKELETON (UnityEngine.ParticleSystemModule) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed partial class ParticleSystem : UnityEngine.Component
    {
        public void Emit(int count) { }
        public void Emit(UnityEngine.ParticleSystem.EmitParams emitParams, int count) { }
        public int particleCount { get; set; }
        public partial struct EmitParams
        {
            public float angularVelocity { get; set; }
            public UnityEngine.Vector3 position { get; set; }
            public void ResetAxisOfRotation() { }
            public float rotation { get; set; }
            public UnityEngine.Vector3 rotation3D { get; set; }
            public UnityEngine.Color32 startColor { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public UnityEngine.Vector3 velocity { get; set; }
        }
        
        public partial struct Particle
        {
        
        }
    }
}

