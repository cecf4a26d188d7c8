// Stand-in for Unity, written for this project: Vector2Int, a 2D int vector.
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Vector2Int : IEquatable<Vector2Int>, IFormattable
    {
        private int m_X;
        private int m_Y;

        public Vector2Int(int x, int y) { m_X = x; m_Y = y; }

        /// <summary>
        /// In this stub x and y are read-only, and == and != are not defined. In Unity, Vector2Int
        /// has setters for both and defines both operators.
        /// </summary>
        public int x { get { return m_X; } }
        public int y { get { return m_Y; } }

        public override bool Equals(object other) { return other is Vector2Int v && Equals(v); }
        public bool Equals(Vector2Int other) { return m_X == other.m_X && m_Y == other.m_Y; }

        public override int GetHashCode()
        {
            const int p1 = 73856093, p2 = 83492791;
            return (m_X * p1) ^ (m_Y * p2);
        }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return "(" + m_X.ToString(format, formatProvider) + ", " + m_Y.ToString(format, formatProvider) + ")";
        }
    }
}
