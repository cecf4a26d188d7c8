// Stand-in for Unity, written for this project: Gradient, colour and alpha keys blended linearly in time order
// (a new gradient runs white to white, opaque); before the first key and after the last the end key holds.
using System;

namespace UnityEngine
{
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = (GradientColorKey[])colorKeys.Clone();
            m_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Blend(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color, time);
            c.a = Blend(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, i => new Color(0, 0, 0, m_AlphaKeys[i].alpha), time).a;
            return c;
        }

        static Color Blend(int count, Func<int, float> timeOf, Func<int, Color> colorOf, float time)
        {
            if (time <= timeOf(0)) return colorOf(0);
            for (int i = 1; i < count; i++)
            {
                if (time <= timeOf(i))
                {
                    return Color.Lerp(colorOf(i - 1), colorOf(i), Mathf.InverseLerp(timeOf(i - 1), timeOf(i), time));
                }
            }
            return colorOf(count - 1);
        }
    }
}
