using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// The library's number helpers.
    /// </summary>
    public static class PEMathf
    {
        // ---- PhysicsUtils ----

        /// <summary>
        /// The gap between two values, whichever is larger.
        /// </summary>
        public static float Distance(float a, float b)
        {
            return Mathf.Abs(a - b);
        }
    }
}
