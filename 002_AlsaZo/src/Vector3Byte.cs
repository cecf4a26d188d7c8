/*
 * A serializable three-byte integer vector for Unity, with component and index access, clamping,
 * min and max, distance, rounding helpers, byte arithmetic and conversions to and from Vector3,
 * Vector3Int, Vector2Int, Vector2Int16 and Vector2Byte. Operators and conversions from wider types
 * compute in int or float and cast back to byte, so in the default unchecked context results
 * outside 0..255 wrap modulo 256 instead of saturating. Equality compares components, and Equals
 * also accepts a boxed Vector3Int.
 */
using System;
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine.Rendering;
namespace AlsaZo
{
    [Serializable]
    public struct Vector3Byte
    {
        /// <summary>
        /// Cached Type objects that Equals compares against the runtime type of its argument.
        /// </summary>
        private static readonly Type kType_Vector3Byte = typeof(Vector3Byte);
        private static readonly Type kType_Vector3Int = typeof(Vector3Int);

        // X component of the vector.
        [UnityEngine.SerializeField]
        private byte m_x;
        // Y component of the vector.
        [UnityEngine.SerializeField]
        private byte m_y;
        // Z component of the vector.
        [UnityEngine.SerializeField]
        private byte m_z;

        public static readonly Vector3Byte one = new Vector3Byte(1, 1, 1);
        /// <summary>
        /// The default struct value, all components 0.
        /// </summary>
        public static readonly Vector3Byte zero = new Vector3Byte();
        /// <summary>
        /// Shorthand for writing Vector3(255,255,255).
        /// </summary>
        public static readonly Vector3Byte positiveInfinity = new Vector3Byte(byte.MaxValue, byte.MaxValue, byte.MaxValue);
        /// <summary>
        /// Shorthand for writing Vector3(0,0,0).
        /// </summary>
        public static readonly Vector3Byte negativeInfinity = new Vector3Byte(byte.MinValue, byte.MinValue, byte.MinValue);

        public Vector3Byte(byte x, byte y, byte z)
        {
            this.m_x = x;
            this.m_y = y;
            this.m_z = z;
        }

        /// <summary>
        /// z is fixed at 0; the conversions from two-component vectors go through this constructor.
        /// </summary>
        public Vector3Byte(byte x, byte y)
        {
            this.m_x = x;
            this.m_y = y;
            this.m_z = 0;
        }

        /// <summary>
        /// Copies all three bytes; as Vector3Byte is a struct, plain assignment copies it too.
        /// </summary>
        public Vector3Byte(Vector3Byte src)
        {
            this.m_x = src.m_x;
            this.m_y = src.m_y;
            this.m_z = src.m_z;
        }

        public byte x
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public byte y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public byte z
        {
            get { return m_z; }
            set { m_z = value; }
        }

        /// <summary>
        /// Returns the length of this vector (RO).
        /// </summary>
        public float magnitude { get { return Mathf.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z); } }

        /// <summary>
        /// Returns the squared length of this vector (RO).
        /// </summary>
        public float sqrMagnitude { get { return m_x * m_x + m_y * m_y + m_z * m_z; } }

        /// <summary>
        /// Index 1 is y and 2 is z; 0 and any other value, negative or above 2, read or write x
        /// instead of throwing, so index 7 returns x.
        /// </summary>
        public byte this[int index]
        {
            get
            {
                switch (index)
                {
                    case 1: return m_y;
                    case 2: return m_z;
                    case 0:
                    default:
                        return m_x;
                }
            }
            set
            {
                switch (index)
                {
                    case 1:
                        m_y = value;
                        break;
                    case 2:
                        m_z = value;
                        break;
                    case 0:
                    default:
                        m_x = value;
                        break;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[Vector3Byte: x={0}, y={1}, z={2}, magnitude={3}, sqrMagnitude={4}]", x, y, z, magnitude, sqrMagnitude);
        }

        public void Clamp(Vector3Byte min, Vector3Byte max)
        {
            // Clamp changes this value in place, so calling it on a copy, such as a struct
            // returned by a property, leaves the original unchanged. Bytes widen to int for
            // Mathf.Clamp and the result stays within byte range.
            this.x = (byte)Mathf.Clamp(x, min.x, max.x);
            this.y = (byte)Mathf.Clamp(y, min.y, max.y);
            this.z = (byte)Mathf.Clamp(z, min.z, max.z);
        }

        /// <summary>
        /// Returns a vector that is made from the largest components of two vectors.
        /// </summary>
        public static Vector3Byte Max(Vector3Byte lhs, Vector3Byte rhs)
        {
            return new Vector3Byte(
                (byte)Mathf.Max(lhs.x, rhs.x),
                (byte)Mathf.Max(lhs.y, rhs.y),
                (byte)Mathf.Max(lhs.z, rhs.z));
        }

        /// <summary>
        /// Returns a vector that is made from the smallest components of two vectors.
        /// </summary>
        public static Vector3Byte Min(Vector3Byte lhs, Vector3Byte rhs)
        {
            return new Vector3Byte(
                (byte)Mathf.Min(lhs.x, rhs.x),
                (byte)Mathf.Min(lhs.y, rhs.y),
                (byte)Mathf.Min(lhs.z, rhs.z));
        }

        /// <summary>
        /// Calculates the distance between two vectors.
        /// </summary>
        public static float Distance(Vector3Byte a, Vector3Byte b)
        {
            // Differences are taken in int, so they may be negative without wrapping as operator -
            // would; a = (0,0,0) and b = (3,4,0) give 5.
            int dx = a.x - b.x;
            int dy = a.y - b.y;
            int dz = a.z - b.z;
            return Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Calculates the floor of a vector
        /// </summary>
        public static Vector3Byte FloorToInt(Vector3 v3)
        {
            // Results outside 0..255 wrap in the cast: -0.5 floors to -1 and becomes 255, 256.2
            // becomes 0.
            return new Vector3Byte()
            {
                x = (byte)Mathf.FloorToInt(v3.x),
                y = (byte)Mathf.FloorToInt(v3.y),
                z = (byte)Mathf.FloorToInt(v3.z)
            };
        }

        /// <summary>
        /// Calculates the Round of a vector
        /// </summary>
        public static Vector3Byte RoundToInt(Vector3 v3)
        {
            // Mathf.RoundToInt sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4,
            // before the same byte wrap.
            return new Vector3Byte()
            {
                x = (byte)Mathf.RoundToInt(v3.x),
                y = (byte)Mathf.RoundToInt(v3.y),
                z = (byte)Mathf.RoundToInt(v3.z)
            };
        }

        /// <summary>
        /// Calculates the ceiling of a vector
        /// </summary>
        public static Vector3Byte CeilToInt(Vector3 v3)
        {
            return new Vector3Byte()
            {
                x = (byte)Mathf.CeilToInt(v3.x),
                y = (byte)Mathf.CeilToInt(v3.y),
                z = (byte)Mathf.CeilToInt(v3.z)
            };
        }

        public static Vector3Byte Scale(Vector3Byte a, Vector3Byte b)
        {
            // Products are computed in int and truncated, so 16·16 = 256 becomes 0.
            return new Vector3Byte()
            {
                x = (byte)(a.x * b.x),
                y = (byte)(a.y * b.y),
                z = (byte)(a.z * b.z)
            };
        }

        public static Vector3Byte operator -(Vector3Byte a, Vector3Byte b)
        {
            // 3 - 5 = -2 wraps to 254.
            return new Vector3Byte((byte)(a.x - b.x), (byte)(a.y - b.y), (byte)(a.z - b.z));
        }

        public static Vector3Byte operator +(Vector3Byte a, Vector3Byte b)
        {
            // 200 + 100 = 300 wraps to 44.
            return new Vector3Byte((byte)(a.x + b.x), (byte)(a.y + b.y), (byte)(a.z + b.z));
        }

        public static Vector3Byte operator *(Vector3Byte a, Vector3Byte b)
        {
            return new Vector3Byte((byte)(a.x * b.x), (byte)(a.y * b.y), (byte)(a.z * b.z));
        }

        public static Vector3Byte operator *(Vector3Byte a, int b)
        {
            // 100·3 = 300 wraps to 44, and a negative factor such as -1 turns 1 into 255.
            return new Vector3Byte((byte)(a.x * b), (byte)(a.y * b), (byte)(a.z * b));
        }

        public static bool operator ==(Vector3Byte a, Vector3Byte b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public override bool Equals(object obj)
        {
            // obj?.GetType() is null for a null argument, which matches neither type and returns
            // false.
            var type = obj?.GetType();
            if (type == kType_Vector3Byte)
            {
                var vector3Byte = (Vector3Byte)obj;
                return this.x == vector3Byte.x && this.y == vector3Byte.y && this.z == vector3Byte.z;
            }
            // A boxed Vector3Int is equal when its int components equal these bytes, so
            // Vector3Byte(1,2,3).Equals(new Vector3Int(1,2,3)) is true.
            if (type== kType_Vector3Int)
            {
                var vector3Int = (Vector3Int)obj;
                return this.x == vector3Int.x && this.y == vector3Int.y && this.z == vector3Int.z;
            }
            return false;
        }

        public static bool operator !=(Vector3Byte a, Vector3Byte b)
        {
            // The negation of operator ==, true when any component differs.
            return a.x != b.x || a.y != b.y || !(a.z == b.z);
        }

        public override int GetHashCode()
        {
            // (1,1,1) hashes to 16 + 2304 + 1 = 2321; distinct vectors can share a hash, (1,0,0)
            // and (0,0,16) both give 16, while equal vectors always hash alike.
            return x * 16 + y * 2304 + z;
        }

        public static explicit operator Vector3(Vector3Byte a)
        {
            return new Vector3(a.x, a.y, a.z);
        }

        public static explicit operator Vector3Byte(Vector3 a)
        {
            // Float components are truncated toward zero by the cast, so 3.9 gives 3.
            return new Vector3Byte((byte)a.x, (byte)a.y, (byte)a.z);
        }

        public static explicit operator Vector3Byte(Vector2Int a)
        {
            // z becomes 0, and x and y wrap into bytes, so 300 becomes 44.
            return new Vector3Byte((byte)a.x, (byte)a.y);
        }

        public static explicit operator Vector3Byte(Vector2Int16 a)
        {
            return new Vector3Byte((byte)a.x, (byte)a.y);
        }

        public static explicit operator Vector2Int(Vector3Byte a)
        {
            // x and y widen without loss; z is dropped.
            return new Vector2Int(a.x, a.y);
        }

        public static explicit operator Vector2Int16(Vector3Byte a)
        {
            return new Vector2Int16((short)a.x, (short)a.y);
        }

        public static implicit operator Vector3Int(Vector3Byte a)
        {
            // Widening to int loses nothing, which is why this conversion can be implicit.
            return new Vector3Int((int)a.x, (int)a.y, (int)a.z);
        }

        public static implicit operator Vector3Byte(Vector3Int a)
        {
            // Implicit although it narrows: -1 becomes 255 and 300 becomes 44 in plain assignments
            // with no cast written.
            return new Vector3Byte((byte)a.x, (byte)a.y, (byte)a.z);
        }

        public static implicit operator Vector3Byte(Vector2Byte a)
        {
            // z is set to 0.
            return new Vector3Byte( a.x, a.y ,0);
        }

        public static implicit operator Vector2Byte(Vector3Byte a)
        {
            // z is dropped.
            return new Vector2Byte(a.x, a.y);
        }
    }
}
