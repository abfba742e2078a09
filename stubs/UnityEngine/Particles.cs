// Stand-in for the engine's particle systems (UnityEngine): Play/Stop/Emit with live particles
// that age and die, and the modules kept as data. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemShapeType { Sphere = 0, SphereShell = 1, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, BoxShell = 15, MeshShell = 7 }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component, IEngineTick
    {
        /// <summary>
        /// Only a constant is kept, whereas Unity's MinMaxCurve can also hold a curve or a random
        /// range between two values.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float lifetime, startLifetime, startSize;
        }

        public struct EmitParams
        {
            internal bool hasPosition, hasSize, hasLifetime;
            private Vector3 m_Position;
            private float m_Size, m_Lifetime;
            public Vector3 position { get => m_Position; set { m_Position = value; hasPosition = true; } }
            public float startSize { get => m_Size; set { m_Size = value; hasSize = true; } }
            public float startLifetime { get => m_Lifetime; set { m_Lifetime = value; hasLifetime = true; } }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value.constant; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value.constant; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rate { get => ps.m_Rate; set => ps.m_Rate = value.constant; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public ParticleSystemShapeType shapeType { get => ps.m_Shape.shapeType; set => ps.m_Shape.shapeType = value; }
            public float radius { get => ps.m_Shape.radius; set => ps.m_Shape.radius = value; }
            public Vector3 box { get => ps.m_Shape.box; set => ps.m_Shape.box = value; }
            public Mesh mesh { get => ps.m_Shape.mesh; set => ps.m_Shape.mesh = value; }
        }

        private class ShapeData
        {
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Sphere;
            public float radius = 1f;
            public Vector3 box = Vector3.one;
            public Mesh mesh;
        }

        private readonly ShapeData m_Shape = new ShapeData();
        private bool m_EmissionEnabled = true;
        private float m_Rate = 10f, m_Accumulated, m_Time;
        private bool m_Playing, m_Paused;
        private readonly List<Particle> m_Particles = new List<Particle>();

        public float duration = 5f, startLifetime = 5f, startSize = 1f, startSpeed = 5f;
        public bool loop = true;
        public int maxParticles = 1000;

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };

        public bool isPlaying => m_Playing && !m_Paused;
        public bool isStopped => !m_Playing && m_Particles.Count == 0;
        public int particleCount => m_Particles.Count;
        public float time => m_Time;

        private IEnumerable<ParticleSystem> Tree(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Tree(withChildren))
            {
                if (!p.m_Playing) p.m_Time = 0;
                p.m_Playing = true;
                p.m_Paused = false;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; }
        }
        /// <summary>
        /// Only this system is paused, whereas Unity's parameterless Pause also pauses the child
        /// systems.
        /// </summary>
        public void Pause() { m_Paused = true; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Tree(withChildren).Any(p => p.m_Playing || p.m_Particles.Count > 0);
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Particles.Clear(); }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) Spawn(transform.position, startSize, startLifetime);
        }
        public void Emit(EmitParams p, int count)
        {
            for (int i = 0; i < count; i++)
                Spawn(p.hasPosition ? p.position : transform.position, p.hasSize ? p.startSize : startSize, p.hasLifetime ? p.startLifetime : startLifetime);
        }

        private void Spawn(Vector3 position, float size, float lifetime)
        {
            if (m_Particles.Count >= maxParticles) return;
            // Each new particle starts with zero velocity and stays where it was emitted, because
            // startSpeed and the shape module are never applied, whereas Unity launches particles
            // from the shape at startSpeed.
            m_Particles.Add(new Particle { position = position, startSize = size, startLifetime = lifetime, lifetime = lifetime });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        void IEngineTick.Tick(float dt)
        {
            if (m_Paused) return;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0) m_Particles.RemoveAt(i); else m_Particles[i] = p;
            }
            if (!m_Playing) return;
            m_Time += dt;
            if (!loop && m_Time >= duration)
            {
                m_Playing = false;
                return;
            }
            if (m_EmissionEnabled)
            {
                m_Accumulated += m_Rate * dt;
                int n = (int)m_Accumulated;
                m_Accumulated -= n;
                Emit(n);
            }
        }
    }
}
