// Stand-in for Unity, written for this project: ParticleSystem, only whether it emits (no particles are made).
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        bool m_EmissionEnabled = true;

        /// <summary>A module value that reads and writes through to its system.</summary>
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public partial struct EmissionModule
        {
            readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }
        }
    }
}
