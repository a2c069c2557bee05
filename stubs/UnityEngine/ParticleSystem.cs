// Stand-in for UnityEngine.ParticleSystem: keeps the particles emitted, each alive for its lifetime; nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private readonly List<Particle> m_Particles = new List<Particle>();

        public struct EmitParams
        {
            private Vector3 m_Position, m_Velocity;
            private float m_StartLifetime, m_StartSize;
            internal bool positionSet, velocitySet, startLifetimeSet, startSizeSet;

            public Vector3 position { get { return m_Position; } set { m_Position = value; positionSet = true; } }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; velocitySet = true; } }
            public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; startLifetimeSet = true; } }
            public float startSize { get { return m_StartSize; } set { m_StartSize = value; startSizeSet = true; } }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }

            public Vector3 rotation3D { get; set; }

            public void ResetAxisOfRotation()
            {
                rotation3D = Vector3.zero;
            }
        }

        public struct Particle
        {
            internal Vector3 position, velocity;
            internal float startLifetime, startSize, birthTime;
        }

        // Emits at the system's position, at rest, for Unity's default 5 s.
        public void Emit(int count)
        {
            Emit(new EmitParams(), count);
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle();
                // With no position set, every particle starts at the transform, while Unity places
                // them by the system's shape.
                p.position = emitParams.positionSet ? emitParams.position : transform.position;
                p.velocity = emitParams.velocitySet ? emitParams.velocity : Vector3.zero;
                p.startLifetime = emitParams.startLifetimeSet ? emitParams.startLifetime : 5f;
                // Unset lifetime and size take fixed values, and colour and rotation are never
                // used, while Unity takes unset values from the system's settings.
                p.startSize = emitParams.startSizeSet ? emitParams.startSize : 1f;
                p.birthTime = Time.time;
                m_Particles.Add(p);
            }
        }

        public int particleCount
        {
            get
            {
                float now = Time.time;
                m_Particles.RemoveAll(p => now - p.birthTime >= p.startLifetime);
                return m_Particles.Count;
            }
        }
    }
}
