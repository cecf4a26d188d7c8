// Stand-in for Unity, written for this project: Gizmos. Nothing is shown: each call is kept in Gizmos.drawn
// with the colour it was made in, until the next EngineLoop.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Line: from a to b. Cube, WireCube: centre a, size b. WireSphere: centre a, radius b.x.</summary>
    public struct GizmoDrawing
    {
        public string shape;
        public Vector3 a, b;
        public Color color;
    }

    public static partial class Gizmos
    {
        public static readonly List<GizmoDrawing> drawn = new List<GizmoDrawing>();

        static Gizmos() { EngineLoop.ResetStatics += () => { drawn.Clear(); color = Color.white; }; }

        public static Color color { get; set; } = Color.white;

        static void Add(string shape, Vector3 a, Vector3 b) { drawn.Add(new GizmoDrawing { shape = shape, a = a, b = b, color = color }); }

        public static void DrawLine(Vector3 from, Vector3 to) { Add("Line", from, to); }
        public static void DrawCube(Vector3 center, Vector3 size) { Add("Cube", center, size); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { Add("WireCube", center, size); }
        public static void DrawWireSphere(Vector3 center, float radius) { Add("WireSphere", center, new Vector3(radius, radius, radius)); }
    }
}
