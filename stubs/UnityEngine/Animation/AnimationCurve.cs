// Stand-in for Unity, written for this project: AnimationCurve and Keyframe. Keys are kept sorted by time; a
// segment is a cubic Hermite of its two keys' values and tangents, or, when either end is weighted, a cubic
// Bezier whose handles reach weight * segment length (1/3 for an unweighted end); an infinite tangent holds the
// left value (a step). Outside the keys, preWrapMode/postWrapMode clamp, loop or ping-pong the time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    public partial struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
        public WeightedMode weightedMode { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            inWeight = outWeight = 1f / 3f;
            weightedMode = WeightedMode.None;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
            : this(time, value, inTangent, outTangent)
        {
            this.inWeight = inWeight;
            this.outWeight = outWeight;
            weightedMode = WeightedMode.Both;
        }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null) m_Keys.AddRange(value);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Keys.Count; } }

        /// <summary>Inserts the key in time order; -1 when a key already sits at that time.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            Keyframe first = m_Keys[0], last = m_Keys[m_Keys.Count - 1];
            if (m_Keys.Count == 1) return first.value;
            float span = last.time - first.time;
            if (time < first.time) time = Wrap(preWrapMode, time, first.time, span);
            else if (time > last.time) time = Wrap(postWrapMode, time, first.time, span);
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            return EvaluateSegment(m_Keys[i - 1], m_Keys[i], time);
        }

        static float Wrap(WrapMode mode, float time, float start, float span)
        {
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
            return time;
        }

        static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            bool outWeighted = (k0.weightedMode & WeightedMode.Out) != 0;
            bool inWeighted = (k1.weightedMode & WeightedMode.In) != 0;
            float s = (time - k0.time) / dt;
            if (!outWeighted && !inWeighted)
            {
                float s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * k0.outTangent * dt
                    + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
            }
            float w0 = outWeighted ? k0.outWeight : 1f / 3f;
            float w1 = inWeighted ? k1.inWeight : 1f / 3f;
            // Bezier handles in time normalised to the segment: x(u) runs 0, w0, 1 - w1, 1; solve x(u) = s.
            float lo = 0f, hi = 1f, u = s;
            for (int i = 0; i < 40; i++)
            {
                u = (lo + hi) * 0.5f;
                if (Bezier(0f, w0, 1f - w1, 1f, u) < s) lo = u; else hi = u;
            }
            return Bezier(k0.value, k0.value + w0 * dt * k0.outTangent, k1.value - w1 * dt * k1.inTangent, k1.value, u);
        }

        static float Bezier(float p0, float p1, float p2, float p3, float u)
        {
            float v = 1f - u;
            return v * v * v * p0 + 3f * v * v * u * p1 + 3f * v * u * u * p2 + u * u * u * p3;
        }
    }
}
