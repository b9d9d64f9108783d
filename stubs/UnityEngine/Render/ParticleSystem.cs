// Stand-in for UnityEngine.ParticleSystem (Unity engine, not on this machine): keeps its main settings and
// the particle array that scripts read and write back; Play runs it for `duration` seconds of game time, or
// for good when it loops (Unity's defaults: 5 s, looping; views may set `duration` and `loop`). Nothing is
// emitted or drawn.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        // A view of the system's main settings: setting a property changes the system, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get { return system.maxParticles; }
                set { system.maxParticles = value; }
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return system.simulationSpace; }
                set { system.simulationSpace = value; }
            }

            public Transform customSimulationSpace
            {
                get { return system.customSimulationSpace; }
                set { system.customSimulationSpace = value; }
            }
        }

        [SerializeField] private float duration = 5f;
        [SerializeField] private bool loop = true;
        [SerializeField] private int maxParticles = 1000;
        [SerializeField] private ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] private Transform customSimulationSpace;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playStart;
        [NonSerialized] private Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && (loop || Time.time - playStart < duration);

        public bool isStopped => !isPlaying;

        public void Play(bool withChildren = true)
        {
            if (!isPlaying)
            {
                playing = true;
                playStart = Time.time;
            }
            if (withChildren)
                ForChildren(transform, ps => ps.Play(true));
        }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new Particle[Math.Min(Math.Min(size, buffer.Length), maxParticles)];
            Array.Copy(buffer, particles, particles.Length);
        }

        private static void ForChildren(Transform parent, Action<ParticleSystem> action)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var ps = parent.GetChild(i).GetComponent<ParticleSystem>();
                if (ps != null)
                    action(ps);
                else
                    ForChildren(parent.GetChild(i), action);
            }
        }
    }
}
