// Stand-in for UnityEngine.ParticleSystem (Unity engine, not on this machine): keeps its main settings and
// the particle array that scripts read and write back; Play starts it for good (Unity's default is a looping
// system, and no view nests one system under another). Nothing is emitted or drawn.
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

            public int maxParticles => system.maxParticles;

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

        [SerializeField] private int maxParticles = 1000;
        [SerializeField] private ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] private Transform customSimulationSpace;
        [NonSerialized] private bool playing;
        [NonSerialized] private Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);

        public bool isPlaying => playing;

        public bool isStopped => !playing;

        public void Play(bool withChildren)
        {
            playing = true;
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
    }
}
