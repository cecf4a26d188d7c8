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

        public static Pose identity { get { return new Pose(Vector3.zero, Quaternion.identity); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        // This pose expressed in lhs's parent space (lhs applied after this).
        public Pose GetTransformedBy(Pose lhs)
        {
            return new Pose(lhs.position + lhs.rotation * position, lhs.rotation * rotation);
        }

        public static bool operator ==(Pose a, Pose b) { return a.position == b.position && a.rotation == b.rotation; }
        public static bool operator !=(Pose a, Pose b) { return !(a == b); }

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
