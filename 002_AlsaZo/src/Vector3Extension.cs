using UnityEngine;

namespace AlsaZo
{
    public static class Vector3Extension
    {
        /// <summary>
        /// The horizontal part of the vector, (x, 0, z). It keeps its length, so it is not a unit
        /// direction: PhysicsUtils divides it by a flight time to get a horizontal speed.
        /// </summary>
        public static Vector3 ToXZDirection(this Vector3 vector)
        {
            return new Vector3(vector.x, 0, vector.z);
        }

        /// <summary>
        /// Mathf.Approximately on each axis.
        /// </summary>
        public static bool Approximately(this Vector3 a, Vector3 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
        }
    }
}
