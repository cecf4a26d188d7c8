using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// On top of Unity's Gizmos class adds some more methods for drawing useful shapes and using colours in one-time manner.
    /// </summary>
    public static class GizmosUtils
    {
        // private members
        static Color gizmosColorInStack = Color.white;

        /// <summary>
        /// Takes current Gizmos color, pushes it so you can use it again via <see cref="PopGizmosColor"/> and returns the old one.
        /// </summary>
        /// <returns>The old, pushed Gizmos color.</returns>
        /// <param name="newColor">New Gizmos color to use.</param>
        public static Color PushAndUseNewGizmosColor(Color newColor)
        {
            // Only one colour is held, not a real stack, so a second push before a pop overwrites
            // the saved colour. Each push must be paired with exactly one pop.
            gizmosColorInStack = Gizmos.color;
            Gizmos.color = newColor;

            return gizmosColorInStack;
        }

        /// <summary>
        /// Pops Gizmos color from the stack and saves it into Gizmos.
        /// </summary>
        public static void PopGizmosColor()
        {
            Gizmos.color = gizmosColorInStack;
        }

        /// <summary>
        /// Draws a bridge. Like a capital 'H' letter poked into ground.
        /// </summary>
        /// <param name="point1">Start point of one of the bridge's pilars which isn't higher then the other one.</param>
        /// <param name="point2">End point of one of the bridge's pilars which isn't higher then the other one.</param>
        /// <param name="height">Height of the bridge</param>
        public static void DrawBridge(Vector3 point1, Vector3 point2, float height = 0.35f, Color? color = null)
        {
            // The pillar with the smaller y is treated as the lower one. When both are equal,
            // point2 is taken as lower and point1 as higher.
            float heightDiff = point2.y - point1.y;

            Vector3 lowerPoint = heightDiff > 0 ? point1 : point2;
            Vector3 higherPoint = heightDiff > 0 ? point2 : point1;

            // This is recomputed after the swap, so it is never negative.
            heightDiff = higherPoint.y - lowerPoint.y;
            if(color != null)
                PushAndUseNewGizmosColor((Color)color);
            // The lower pillar is lengthened by the height difference so both tops end level.
            // Example: point1.y = 1, point2.y = 3, height = 0.35 gives a lower pillar of 2.35 and
            // a higher one of 0.35. Both tops sit at y = 3.35.
            Gizmos.DrawLine(lowerPoint, lowerPoint + Vector3.up * (heightDiff + height));
            Gizmos.DrawLine(higherPoint, higherPoint + Vector3.up * (height));
            // This deck joins the two pillar tops, which share the same y, so it is horizontal.
            Gizmos.DrawLine(lowerPoint + Vector3.up * (heightDiff + height), higherPoint + Vector3.up * (height));
            if(color != null)
                PopGizmosColor();
        }

        /// <summary>
        /// Draws lines between point given point.
        /// </summary>
        /// <param name="points">IEnumerable with Vector3 points. Doesn't matter which one.</param>
        public static void DebugDrawPointLink(IEnumerable<Vector3> points, float time = 0.0f, bool depthTest = true, Color? color = null)
        {
            // The first point only seeds prevPoint. n points give n - 1 segments, so an empty or
            // single-point sequence draws nothing.
            Vector3? prevPoint = null;

            foreach (Vector3 point in points)
            {
                if(prevPoint != null)
                {
                    // A null colour falls back to white. time and depthTest go straight to
                    // Debug.DrawLine.
                    Debug.DrawLine((Vector3)prevPoint, point, color != null ? (Color)color : Color.white, time, depthTest);
                    prevPoint = point;
                }
                else
                {
                    prevPoint = point;
                }
            }
        }

        /// <summary>
        /// Draws raycast from all points in the IEnumerable
        /// </summary>
        /// <param name="points">IEnumerable with Vector3 points. Doesn't matter which one.</param>
        /// <param name="ray">Ray which should be drawn from all points</param>
        public static void DebugDrawPointRay(IEnumerable<Vector3> points, Vector3 ray, float time = 0.0f, bool depthTest = true, Color? color = null)
        {
            foreach (Vector3 point in points)
            {
                // Every point gets the same ray, with the same direction and length, and no line
                // joins the points.
                Debug.DrawRay(point, ray, color != null ? (Color)color : Color.white, time, depthTest);
            }
        }

        public static void DebugDrawCube(Vector3 center, Vector3 size, Color color, float duration, bool depth = true)
        {
            // ReSharper disable InconsistentNaming
            Bounds bounds = new Bounds(center, size);
            // Corners are taken from the bounds anchors. p4 is the Max corner and p5 the Min
            // corner.
            Vector3 p1 = bounds.GetAnchorAtBounds(BoundsAnchor.LeftBackTop);
            Vector3 p2 = bounds.GetAnchorAtBounds(BoundsAnchor.LeftForwardTop);
            Vector3 p3 = bounds.GetAnchorAtBounds(BoundsAnchor.RightBackTop);
            Vector3 p4 = bounds.GetAnchorAtBounds(BoundsAnchor.Max);
            Vector3 p5 = bounds.GetAnchorAtBounds(BoundsAnchor.Min);
            Vector3 p6 = bounds.GetAnchorAtBounds(BoundsAnchor.LeftForwardBottom);
            Vector3 p7 = bounds.GetAnchorAtBounds(BoundsAnchor.RightBackBottom);
            Vector3 p8 = bounds.GetAnchorAtBounds(BoundsAnchor.RightForwardBottom);

            // top horizontal lines
            Debug.DrawLine(p1, p2, color, duration, depth);
            // p1, p2, p4 and p3 are walked in order so each edge of the top face is drawn once.
            Debug.DrawLine(p2, p4, color, duration, depth);
            Debug.DrawLine(p4, p3, color, duration, depth);
            Debug.DrawLine(p3, p1, color, duration, depth);

            // bottom horizontal lines
            Debug.DrawLine(p5, p6, color, duration, depth);
            // The bottom face is walked in the same order as the top, p5, p6, p8, p7.
            Debug.DrawLine(p6, p8, color, duration, depth);
            Debug.DrawLine(p8, p7, color, duration, depth);
            Debug.DrawLine(p7, p5, color, duration, depth);

            // vertical lines connecting bottom and top rect
            Debug.DrawLine(p5, p1, color, duration, depth);
            Debug.DrawLine(p1, p2, color, duration, depth);
            Debug.DrawLine(p2, p6, color, duration, depth);
            Debug.DrawLine(p6, p5, color, duration, depth);
            Debug.DrawLine(p7, p8, color, duration, depth);
            Debug.DrawLine(p8, p4, color, duration, depth);
            Debug.DrawLine(p4, p3, color, duration, depth);
            Debug.DrawLine(p3, p7, color, duration, depth);
        }

        public static void DebugDrawRect(Vector3 center, Vector2 size, Vector3 normal, Color color, float duration, bool depth = true)
        {
            // ReSharper disable InconsistentNaming
            Plane plane = new Plane(normal, center);
            // right is crossed from the unit normal and the fixed forward axis, with Vector3.right
            // standing in when the normal lies along forward; forward is then crossed from the
            // normal and that right, so both are unit length whatever the normal.
            Vector3 right = Vector3.Cross(plane.normal, Vector3.forward).normalized;
            if (right == Vector3.zero) right = Vector3.right;
            Vector3 forward = Vector3.Cross(plane.normal, right);

            // right and forward are both perpendicular to normal, and size is added in both
            // directions, so it acts as a half-extent. Example: size (1, 2) gives a rectangle 2
            // wide and 4 tall.
            Vector3 rt = center + right * size.x + forward * size.y;
            Vector3 rd = center + right * size.x - forward * size.y;
            Vector3 lt = center - right * size.x + forward * size.y;
            Vector3 ld = center - right * size.x - forward * size.y;

            // Four edges are drawn, right side, left side, top and bottom, with no diagonals.
            Debug.DrawLine(rt, rd, color, duration, depth);
            Debug.DrawLine(lt, ld, color, duration, depth);
            Debug.DrawLine(rt, lt, color, duration, depth);
            Debug.DrawLine(rd, ld, color, duration, depth);
        }

        public static void DebugDrawBounds(Bounds bounds, Color color, float duration, bool depth = true)
        {
            // This reuses the cube routine so bounds and cubes are drawn with the same edges.
            DebugDrawCube(bounds.center, bounds.size, color, duration, depth);
        }

        public static void GizmosDrawBounds(Bounds bounds, Color color)
        {
            // The previous Gizmos colour is restored after drawing, so the caller's colour is left
            // as it was.
            PushAndUseNewGizmosColor(color);
            Gizmos.DrawCube(bounds.center, bounds.size);
            PopGizmosColor();
        }

        public static void GizmosDrawWireBounds(Bounds bounds, Color color)
        {
            PushAndUseNewGizmosColor(color);
            Gizmos.DrawWireCube(bounds.center, bounds.size);
            PopGizmosColor();
        }
    }
}
