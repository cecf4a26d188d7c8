using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// The library's small maths helpers.
    /// </summary>
    public static class PEMathf
    {
        /// <summary>
        /// The gap between two values, whichever is larger.
        /// </summary>
        public static float Distance(float a, float b)
        {
            return Mathf.Abs(a - b);
        }

        /// <summary>
        /// Solves for the single point lying on all three planes; parallel planes make the dot
        /// product zero and the result non-finite.
        /// </summary>
        public static Vector3 ThreePlaneIntersection(Plane p1, Plane p2, Plane p3)
        {//get the intersection point of 3 planes
            return ((-p1.distance * Vector3.Cross(p2.normal, p3.normal)) +
            (-p2.distance * Vector3.Cross(p3.normal, p1.normal)) +
            (-p3.distance * Vector3.Cross(p1.normal, p2.normal))) /
            (Vector3.Dot(p1.normal, Vector3.Cross(p2.normal, p3.normal)));
        }

        /// <summary>
        /// Moves current toward target by speed per second over deltaTime, stopping at target.
        /// </summary>
        public static float Approach(float current, float target, float speed, float deltaTime)
        {
            return Mathf.MoveTowards(current, target, speed * deltaTime);
        }
    }
}
