// Stand-in for Unity, written for this project: Pose, a position and a rotation.
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Pose : IEquatable<Pose>, IFormattable
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public override bool Equals(object obj) { return obj is Pose p && Equals(p); }
        public bool Equals(Pose other) { return position == other.position && rotation == other.rotation; }
        public override int GetHashCode() { return position.GetHashCode() ^ (rotation.GetHashCode() << 1); }

        public override string ToString() { return ToString(null, null); }
        public string ToString(string format) { return ToString(format, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            return "(" + position.ToString(format, formatProvider) + ", " + rotation.ToString(format, formatProvider) + ")";
        }
    }
}
