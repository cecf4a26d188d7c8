// Stand-in for Unity, written for this project: Debug.DrawLine and DrawRay. Nothing is shown: the lines are
// kept in Debug.drawnLines, each until its duration has passed and at least through the frame it was drawn in.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct DebugLine
    {
        public Vector3 start, end;
        public Color color;
        public float duration;
        public bool depthTest;
        internal float m_Time;
        internal int m_Frame;
    }

    public static partial class Debug
    {
        public static readonly List<DebugLine> drawnLines = HookDrawnLines();

        static List<DebugLine> HookDrawnLines()
        {
            EngineLoop.ResetStatics += () => drawnLines.Clear();
            EngineLoop.OnEngineUpdate += () => drawnLines.RemoveAll(l => l.m_Frame != Time.frameCount && Time.time > l.m_Time + l.duration);
            return new List<DebugLine>();
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
            drawnLines.Add(new DebugLine { start = start, end = end, color = color, duration = duration, depthTest = depthTest, m_Time = Time.time, m_Frame = Time.frameCount });
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
            DrawLine(start, start + dir, color, duration, depthTest);
        }
    }
}
