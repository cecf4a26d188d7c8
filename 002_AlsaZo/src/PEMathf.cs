using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// The library's small maths helpers.
    /// </summary>
    public static class PEMathf
    {
        /// <summary>
        /// Moves current toward target by speed per second over deltaTime, stopping at target.
        /// </summary>
        public static float Approach(float current, float target, float speed, float deltaTime)
        {
            return Mathf.MoveTowards(current, target, speed * deltaTime);
        }
    }
}
