// Stand-in for Unity, written for this project: RectInt, a 2D int rectangle.
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct RectInt : IEquatable<RectInt>, IFormattable
    {
        private int m_XMin;
        private int m_YMin;
        private int m_Width;
        private int m_Height;

        public RectInt(int xMin, int yMin, int width, int height) { m_XMin = xMin; m_YMin = yMin; m_Width = width; m_Height = height; }
        public RectInt(Vector2Int position, Vector2Int size) { m_XMin = position.x; m_YMin = position.y; m_Width = size.x; m_Height = size.y; }

        public int x { get { return m_XMin; } set { m_XMin = value; } }
        public int y { get { return m_YMin; } set { m_YMin = value; } }
        public int width { get { return m_Width; } set { m_Width = value; } }
        public int height { get { return m_Height; } set { m_Height = value; } }

        public Vector2 center { get { return new Vector2(x + m_Width / 2f, y + m_Height / 2f); } }

        public Vector2Int position
        {
            get { return new Vector2Int(m_XMin, m_YMin); }
            set { m_XMin = value.x; m_YMin = value.y; }
        }

        public Vector2Int size
        {
            get { return new Vector2Int(m_Width, m_Height); }
            set { m_Width = value.x; m_Height = value.y; }
        }

        public Vector2Int min
        {
            get { return new Vector2Int(xMin, yMin); }
            set { xMin = value.x; yMin = value.y; }
        }

        public Vector2Int max
        {
            get { return new Vector2Int(xMax, yMax); }
            set { xMax = value.x; yMax = value.y; }
        }

        // min/max edges read as the smaller/larger side even for negative sizes.
        public int xMin
        {
            get { return Math.Min(m_XMin, m_XMin + m_Width); }
            set { int oldXMax = xMax; m_XMin = value; m_Width = oldXMax - m_XMin; }
        }

        public int yMin
        {
            get { return Math.Min(m_YMin, m_YMin + m_Height); }
            set { int oldYMax = yMax; m_YMin = value; m_Height = oldYMax - m_YMin; }
        }

        public int xMax
        {
            get { return Math.Max(m_XMin, m_XMin + m_Width); }
            set { m_Width = value - m_XMin; }
        }

        public int yMax
        {
            get { return Math.Max(m_YMin, m_YMin + m_Height); }
            set { m_Height = value - m_YMin; }
        }

        public void SetMinMax(Vector2Int minPosition, Vector2Int maxPosition) { min = minPosition; max = maxPosition; }

        public bool Contains(Vector2Int position)
        {
            return position.x >= xMin && position.y >= yMin && position.x < xMax && position.y < yMax;
        }

        public bool Overlaps(RectInt other)
        {
            return other.xMin < xMax && other.xMax > xMin && other.yMin < yMax && other.yMax > yMin;
        }

        public static bool operator ==(RectInt lhs, RectInt rhs) { return lhs.Equals(rhs); }
        public static bool operator !=(RectInt lhs, RectInt rhs) { return !lhs.Equals(rhs); }

        public override bool Equals(object other) { return other is RectInt r && Equals(r); }

        public bool Equals(RectInt other)
        {
            return m_XMin == other.m_XMin && m_YMin == other.m_YMin && m_Width == other.m_Width && m_Height == other.m_Height;
        }

        public override int GetHashCode()
        {
            return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
        }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return "(x:" + x.ToString(format, formatProvider) + ", y:" + y.ToString(format, formatProvider) + ", width:"
                + width.ToString(format, formatProvider) + ", height:" + height.ToString(format, formatProvider) + ")";
        }
    }
}
