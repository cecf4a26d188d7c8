using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Draws shapes as lines through Debug.DrawLine, so they show both when called from Update at
    /// run time and from OnDrawGizmos. Lines last one frame unless a duration is given. Solid shapes
    /// also draw the lines that split their faces into triangles; planes lie in the local x-z plane,
    /// quads in the local x-y plane, cones stand on the local x-y plane and point along local z.
    /// </summary>
    public static class PEDraw
    {
        const int CircleSegments = 24;

        public static void DrawLine(Vector3 from, Vector3 to, Color color, float duration = 0, bool depthTest = true)
        {
            Debug.DrawLine(from, to, color, duration, depthTest);
        }

        public static void DrawRay(Vector3 from, Vector3 direction, Color color, bool depthTest = true)
        {
            Debug.DrawLine(from, from + direction, color, 0, depthTest);
        }

        /// <summary>
        /// The local x, y and z axes in red, green and blue, each scale long.
        /// </summary>
        public static void DrawTranslateGizmos(Vector3 position, Quaternion rotation, float scale, bool depthTest = true)
        {
            DrawRay(position, rotation * Vector3.right * scale, Color.red, depthTest);
            DrawRay(position, rotation * Vector3.up * scale, Color.green, depthTest);
            DrawRay(position, rotation * Vector3.forward * scale, Color.blue, depthTest);
        }

        /// <summary>
        /// Three great circles, one in each world plane.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius, Color color, bool depthTest = true)
        {
            DrawCircle(center, Vector3.right, Vector3.up, radius, color, depthTest);
            DrawCircle(center, Vector3.up, Vector3.forward, radius, color, depthTest);
            DrawCircle(center, Vector3.forward, Vector3.right, radius, color, depthTest);
        }

        /// <summary>
        /// Six meridians and five circles of latitude.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius, Color color, bool depthTest = true)
        {
            for (int i = 0; i < 6; i++)
            {
                float angle = i * Mathf.PI / 6;
                DrawCircle(center, new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)), Vector3.up, radius, color, depthTest);
                if (i > 0)
                    DrawCircle(center + Vector3.up * (radius * Mathf.Cos(angle)), Vector3.right, Vector3.forward, radius * Mathf.Sin(angle), color, depthTest);
            }
        }

        public static void DrawWireCube(Vector3 position, Quaternion rotation, float size, Color color, bool depthTest = true)
        {
            DrawCuboid(position, rotation, Vector3.one * size, false, color, depthTest);
        }

        public static void DrawCube(Vector3 position, Quaternion rotation, float size, Color color, bool depthTest = true)
        {
            DrawCuboid(position, rotation, Vector3.one * size, true, color, depthTest);
        }

        /// <summary>
        /// The twelve edges of a box of that full size.
        /// </summary>
        public static void DrawWireCuboid(Vector3 position, Quaternion rotation, Vector3 size, Color color, bool depthTest = true)
        {
            DrawCuboid(position, rotation, size, false, color, depthTest);
        }

        public static void DrawPlane(Vector3 position, Quaternion rotation, float width, float length, Color color, bool depthTest = true)
        {
            DrawRect(position, rotation * Vector3.right, rotation * Vector3.forward, width, length, true, color, depthTest);
        }

        public static void DrawWirePlane(Vector3 position, Quaternion rotation, float width, float length, Color color, bool depthTest = true)
        {
            DrawRect(position, rotation * Vector3.right, rotation * Vector3.forward, width, length, false, color, depthTest);
        }

        public static void DrawQuad(Vector3 position, Quaternion rotation, float width, float height, Color color, bool depthTest = true)
        {
            DrawRect(position, rotation * Vector3.right, rotation * Vector3.up, width, height, true, color, depthTest);
        }

        public static void DrawWireQuad(Vector3 position, Quaternion rotation, float width, float height, Color color, bool depthTest = true)
        {
            DrawRect(position, rotation * Vector3.right, rotation * Vector3.up, width, height, false, color, depthTest);
        }

        /// <summary>
        /// columns by rows cells of cellWidth by cellLength, centred on position in the local x-z plane.
        /// </summary>
        public static void DrawGrids(Vector3 position, Quaternion rotation, int columns, int rows, float cellWidth, float cellLength, Color color, bool depthTest = true)
        {
            Vector3 right = rotation * Vector3.right, forward = rotation * Vector3.forward;
            Vector3 corner = position - right * (columns * cellWidth / 2) - forward * (rows * cellLength / 2);
            for (int i = 0; i <= columns; i++)
                DrawRay(corner + right * (i * cellWidth), forward * (rows * cellLength), color, depthTest);
            for (int j = 0; j <= rows; j++)
                DrawRay(corner + forward * (j * cellLength), right * (columns * cellWidth), color, depthTest);
        }

        /// <summary>
        /// The base circle and four lines from it to the tip.
        /// </summary>
        public static void DrawWireCone(Vector3 position, Quaternion rotation, float radius, float height, Color color, bool depthTest = true)
        {
            DrawCone(position, rotation, radius, height, 4, color, depthTest);
        }

        /// <summary>
        /// The base circle and a line from each of its points to the tip.
        /// </summary>
        public static void DrawCone(Vector3 position, Quaternion rotation, float radius, float height, Color color, bool depthTest = true)
        {
            DrawCone(position, rotation, radius, height, CircleSegments, color, depthTest);
        }

        /// <summary>
        /// A shaft length long along the local z axis, and a head of four lines at its tip.
        /// </summary>
        public static void DrawArrow(Vector3 position, Quaternion rotation, float length, Color color, Color headColor)
        {
            Vector3 tip = position + rotation * Vector3.forward * length;
            DrawLine(position, tip, color);
            Vector3 back = rotation * Vector3.back * (length * 0.2f);
            Vector3 right = rotation * Vector3.right * (length * 0.1f), up = rotation * Vector3.up * (length * 0.1f);
            DrawLine(tip, tip + back + right, headColor);
            DrawLine(tip, tip + back - right, headColor);
            DrawLine(tip, tip + back + up, headColor);
            DrawLine(tip, tip + back - up, headColor);
        }

        static void DrawCircle(Vector3 center, Vector3 axisA, Vector3 axisB, float radius, Color color, bool depthTest)
        {
            Vector3 previous = center + axisA * radius;
            for (int i = 1; i <= CircleSegments; i++)
            {
                float angle = i * 2 * Mathf.PI / CircleSegments;
                Vector3 next = center + (axisA * Mathf.Cos(angle) + axisB * Mathf.Sin(angle)) * radius;
                Debug.DrawLine(previous, next, color, 0, depthTest);
                previous = next;
            }
        }

        static void DrawRect(Vector3 center, Vector3 axisA, Vector3 axisB, float sizeA, float sizeB, bool solid, Color color, bool depthTest)
        {
            Vector3 a = axisA * (sizeA / 2), b = axisB * (sizeB / 2);
            DrawLine(center - a - b, center + a - b, color, 0, depthTest);
            DrawLine(center + a - b, center + a + b, color, 0, depthTest);
            DrawLine(center + a + b, center - a + b, color, 0, depthTest);
            DrawLine(center - a + b, center - a - b, color, 0, depthTest);
            if (solid)
                DrawLine(center - a - b, center + a + b, color, 0, depthTest);
        }

        /// <summary>
        /// Corner i has bit 0, 1 and 2 set for the +x, +y and +z side; an edge joins corners one bit
        /// apart, a face diagonal the face's corner with no other bit set to the one with both.
        /// </summary>
        static void DrawCuboid(Vector3 position, Quaternion rotation, Vector3 size, bool solid, Color color, bool depthTest)
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = position + rotation * Vector3.Scale(size / 2, new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1));
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                for (int i = 0; i < 8; i++)
                {
                    if ((i & bit) == 0)
                        DrawLine(corners[i], corners[i | bit], color, 0, depthTest);
                }
                if (solid)
                {
                    DrawLine(corners[0], corners[7 & ~bit], color, 0, depthTest);
                    DrawLine(corners[bit], corners[7], color, 0, depthTest);
                }
            }
        }

        static void DrawCone(Vector3 position, Quaternion rotation, float radius, float height, int sides, Color color, bool depthTest)
        {
            Vector3 right = rotation * Vector3.right, up = rotation * Vector3.up;
            Vector3 tip = position + rotation * Vector3.forward * height;
            DrawCircle(position, right, up, radius, color, depthTest);
            for (int i = 0; i < sides; i++)
            {
                float angle = i * 2 * Mathf.PI / sides;
                DrawLine(position + (right * Mathf.Cos(angle) + up * Mathf.Sin(angle)) * radius, tip, color, 0, depthTest);
            }
        }
    }
}
