// Stand-in for UnityEngine.ParticleSystemSimulationSpace (Unity engine, not on this machine): the space a
// particle system simulates in.
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local,
        Custom,
    }
}
