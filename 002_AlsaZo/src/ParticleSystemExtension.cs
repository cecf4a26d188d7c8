/*
 * Extension methods that switch emission on a ParticleSystem and, by default, on every
 * ParticleSystem under it. EnableEmission sets the flag once; EnableEmissionForTime sets it,
 * awaits WaitForGameTime for the given duration, then writes the opposite value to the same
 * systems.
 */
using UnityEngine;
using System.Threading.Tasks;
using AlsaZo.Asyncoroutine;

namespace AlsaZo
{
    public static class ParticleSystemExtension
    {
        /// <summary>
        /// Switch on or off particle emission
        /// </summary>
        /// <param name="particleSystem"><see cref="ParticleSystem"/></param>
        /// <param name="enabled">Enable or Disable</param>
        /// <param name="includeChildren">Include particle children or not</param>
        public static void EnableEmission(
            this ParticleSystem particleSystem, bool enabled,
            bool includeChildren = true)
        {
            if (includeChildren)
            {
                // GetComponentsInChildren includes the root system itself and, by default, skips
                // inactive children.
                var systems = particleSystem.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0, count = systems.Length; i < count; i++)
                {
                    ParticleSystem system = systems[i];
                    // The emission module is a struct, but it writes through to its system, so
                    // setting enabled on this local copy takes effect.
                    var emission = system.emission;
                    emission.enabled = enabled;
                }
            }
            else
            {
                var emission = particleSystem.emission;
                emission.enabled = enabled;
            }

        }

        /// <summary>
        /// Switch on or off particle emission for a given amount of time
        /// </summary>
        /// <param name="particleSystem"><see cref="ParticleSystem"/></param>
        /// <param name="enabled">Enable or Disable</param>
        /// <param name="duration">Duration</param>
        /// <param name="includeChildren">Include particle children or not</param>
        public static async Task EnableEmissionForTime(this ParticleSystem particleSystem, bool enabled,
            float duration, bool includeChildren = true)
        {
            // The end state is the inverse of enabled, not the state before the call: calling with
            // enabled false on an already stopped system leaves it emitting once the wait ends.
            bool reverseEnabled = !enabled;
            if (includeChildren)
            {
                var systems = particleSystem.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0, count = systems.Length; i < count; i++)
                {
                    ParticleSystem system = systems[i];
                    var emission = system.emission;
                    emission.enabled = enabled;
                }
                await new WaitForGameTime(duration);
                // Restores only the systems captured before the wait; any added under the root
                // meanwhile keep whatever emission they have.
                for (int i = 0, count = systems.Length; i < count; i++)
                {
                    ParticleSystem system = systems[i];
                    var emission = system.emission;
                    emission.enabled = reverseEnabled;
                }
            }
            else
            {
                var emission = particleSystem.emission;
                emission.enabled = enabled;
                // The same module handle is reused after the await, so the root system is not
                // looked up again.
                await new WaitForGameTime(duration);
                emission.enabled = reverseEnabled;
            }
        }
    }
}
