using System;
using UnityEngine;

namespace AlsaZo
{
   /// <summary>
   /// The storage class of 3 shorts which is used to store X, Y and Z position.
   /// Other contents are quite the same as Unity's Vector3Int.
   /// </summary>
   [Serializable]
   public struct Vector3Int16
   {
      /// <summary>
      /// Cached runtime types that Equals compares against by exact match, so only a boxed
      /// Vector3Int16 or Vector3Int can compare equal.
      /// </summary>
      private static readonly Type kType_Vector3Int16 = typeof(Vector3Int16);

      private static readonly Type kType_Vector3Int = typeof(Vector3Int);

      #region STORAGE

      [SerializeField]
      private short m_x;

      [SerializeField]
      private short m_y;

      [SerializeField]
      private short m_z;

      #endregion

      /// <summary>
      /// Returns a vector (1, 1, 1).
      /// </summary>
      public static readonly Vector3Int16 one = new Vector3Int16( 1, 1, 1 );

      /// <summary>
      /// Returns a vector (0, 0, 0).
      /// </summary>
      public static readonly Vector3Int16 zero = new Vector3Int16( 0, 0, 0 );

      /// <summary>
      /// Returns a vector (Infinity, Infinity, Infinity).
      /// </summary>
      public static readonly Vector3Int16 positiveInfinity = new Vector3Int16( short.MaxValue, short.MaxValue, short.MaxValue );

      /// <summary>
      /// Returns a vector (-Infinity, -Infinity, -Infinity).
      /// </summary>
      public static readonly Vector3Int16 negativeInfinity = new Vector3Int16( short.MinValue, short.MinValue, short.MinValue );

      #region Constructor

      /// <summary>
      /// Constructs a new vector with given x, y and z components.
      /// </summary>
      /// <param name="x">The x component.</param>
      /// <param name="y">The y component.</param>
      /// <param name="z">The z component.</param>
      public Vector3Int16( int x, int y, int z )
      {
         // Each int is narrowed by keeping its low 16 bits, so out-of-range input wraps rather
         // than clamps: 40000 becomes -25536. Every operator below builds its result through this
         // constructor and wraps the same way.
         this.m_x = ( short )x;
         this.m_y = ( short )y;
         this.m_z = ( short )z;
      }

      /// <summary>
      /// Constructs a new vector with given x and y components.
      /// </summary>
      /// <param name="x">The x component.</param>
      /// <param name="y">The y component.</param>
      public Vector3Int16( short x, short y )
      {
         this.m_x = x;
         this.m_y = y;
         // With only two components given, z is always 0.
         this.m_z = 0;
      }

      /// <summary>
      /// Constructs a new vector with given src's x, y and z components.
      /// </summary>
      /// <param name="src">The source Vector3Int16.</param>
      public Vector3Int16( Vector3Int16 src )
      {
         this.m_x = src.m_x;
         this.m_y = src.m_y;
         this.m_z = src.m_z;
      }

      #endregion

      #region PROPORTY

      /// <summary>
      /// The x co-ordinate.
      /// </summary>
      public short x
      {
         get { return this.m_x; }
         set { this.m_x = value; }
      }

      /// <summary>
      /// The y co-ordinate.
      /// </summary>
      public short y
      {
         get { return this.m_y; }
         set { this.m_y = value; }
      }
      /// <summary>
      /// The z co-ordinate.
      /// </summary>
      public short z
      {
         get { return this.m_z; }
         set { this.m_z = value; }
      }
      /// <summary>
      /// Returns the length of this vector (Read Only).
      /// </summary>
      public float magnitude
      {
         // The squares are summed in long, as three squared shorts can pass int's range, and only
         // then passed to Mathf.Sqrt as a float. For example, (3, 4, 0) gives 25, so the magnitude is
         // 5.
         get { return Mathf.Sqrt( ( long )this.m_x * this.m_x + this.m_y * this.m_y + this.m_z * this.m_z ); }
      }
      /// <summary>
      /// Returns the squared length of this vector (Read Only).
      /// </summary>
      public float sqrMagnitude
      {
         // Same long sum as magnitude, converted to float without the square root.
         get { return ( long )this.m_x * this.m_x + this.m_y * this.m_y + this.m_z * this.m_z; }
      }

      #endregion

      /// <summary>
      /// Access the /index/-th element of this vector.
      /// </summary>
      public short this[ int index ]
      {
         get
         {
            // Any index other than 1 or 2, including negatives or 3, reads x instead of throwing.
            switch ( index )
            {
               default:
               case 0:
                  return this.m_x;
               case 1:
                  return this.m_y;
               case 2:
                  return this.m_z;
            }
         }
         set
         {
            // As with the getter, an index other than 1 or 2 writes to x.
            switch ( index )
            {
               default:
               case 0:
                  this.m_x = value;
                  break;
               case 1:
                  this.m_y = value;
                  break;
               case 2:
                  this.m_z = value;
                  break;
            }
         }
      }

      /// <summary>
      /// Returns a nicely formatted string for this vector.
      /// </summary>
      public override string ToString()
      {
         return string.Format( "[Vector3Int16: x={0}, y={1}, z={2}, magnitude={3}, sqrMagnitude={4}]",
                            x, y, z, magnitude, sqrMagnitude );
      }

      /// <summary>
      /// Clamps each component of this vector between the given min and max.
      /// </summary>
      public void Clamp( Vector3Int16 min, Vector3Int16 max )
      {
         // Mathf.Clamp works on int here, and the result fits back into a short because both
         // bounds are shorts.
         this.x = ( short )Mathf.Clamp( this.x, min.x, max.x );
         this.y = ( short )Mathf.Clamp( this.y, min.y, max.y );
         this.z = ( short )Mathf.Clamp( this.z, min.z, max.z );
      }

      /// <summary>
      /// A Vector3Int.  which is made by the largest components of two Vector3Int.
      /// </summary>
      public static Vector3Int16 Max( Vector3Int16 lhs, Vector3Int16 rhs )
      {
         // Mathf.Max picks its int overload for shorts, and the result goes back through the int
         // constructor.
         return new Vector3Int16( Mathf.Max( lhs.x, rhs.x ), Mathf.Max( lhs.y, rhs.y ), Mathf.Max( lhs.z, rhs.z ) );
      }

      /// <summary>
      /// A Vector3Int.  which is made by the smallest components of two Vector3Int.
      /// </summary>
      public static Vector3Int16 Min( Vector3Int16 lhs, Vector3Int16 rhs )
      {
         return new Vector3Int16( Mathf.Min( lhs.x, rhs.x ), Mathf.Min( lhs.y, rhs.y ), Mathf.Min( lhs.z, rhs.z ) );
      }

      /// <summary>
      /// Returns the distance between a and b
      /// </summary>
      public static float Distance( Vector3Int16 a, Vector3Int16 b )
      {
         // The difference is kept wide, as it can pass short's range (30000 - (-30000) = 60000),
         // and its squares are summed in long as in magnitude.
         long x = a.x - b.x, y = a.y - b.y, z = a.z - b.z;
         return Mathf.Sqrt( x * x + y * y + z * z );
      }

      /// <summary>
      /// Converts a UnityEngine Vector3 to a Vector3Int by doing a Floor to each value.
      /// Note that You should not use this function to convert Vector3 to Vector3Short, because even though
      /// This function takes Vector3 to Vector3Short, since the process uses Vector3Int, so the conversion is
      /// limited into the range of integer instead of short.
      /// </summary>
      public static Vector3Int16 FloorToInt( Vector3 v3 )
      {
         // Floor rounds toward negative infinity, so -2.3 becomes -3. The int result is then
         // narrowed to short and wraps past ±32767.
         return new Vector3Int16( ( short )Mathf.FloorToInt( v3.x ), ( short )Mathf.FloorToInt( v3.y ), ( short )Mathf.FloorToInt( v3.z ) );
      }

      /// <summary>
      /// Converts a UnityEngine Vector3 to a Vector3Int by doing a Round to each value.
      /// Note that You should not use this function to convert Vector3 to Vector3Short, because even though
      /// This function takes Vector3 to Vector3Short, since the process uses Vector3Int, so the conversion is
      /// limited into the range of integer instead of short.
      /// </summary>
      public static Vector3Int16 RoundToInt( Vector3 v3 )
      {
         // Mathf.RoundToInt rounds halves to the even number, so 2.5 gives 2 and 3.5 gives 4.
         return new Vector3Int16( ( short )Mathf.RoundToInt( v3.x ), ( short )Mathf.RoundToInt( v3.y ), ( short )Mathf.RoundToInt( v3.z ) );
      }

      /// <summary>
      /// Converts a UnityEngine Vector3 to a Vector3Int by doing a Ceil to each value.
      /// Note that You should not use this function to convert Vector3 to Vector3Short, because even though
      /// This function takes Vector3 to Vector3Short, since the process uses Vector3Int, so the conversion is
      /// limited into the range of integer instead of short.
      /// </summary>
      public static Vector3Int16 CeilToInt( Vector3 v3 )
      {
         // Ceil rounds toward positive infinity, so -2.7 becomes -2 and 2.1 becomes 3.
         return new Vector3Int16( ( short )Mathf.CeilToInt( v3.x ), ( short )Mathf.CeilToInt( v3.y ), ( short )Mathf.CeilToInt( v3.z ) );
      }

      /// <summary>
      /// Multiplys two vectors component-wise.
      /// </summary>
      public static Vector3Int16 Scale( Vector3Int16 a, Vector3Int16 b )
      {
         // Same result as operator *, which takes two vectors. Each product is computed in int and
         // then narrowed to short.
         return new Vector3Int16( a.x * b.x, a.y * b.y, a.z * b.z );
      }

      /// <summary>
      /// Subtracts one vector from another.
      /// </summary>
      public static Vector3Int16 operator -( Vector3Int16 a, Vector3Int16 b )
      {
         return new Vector3Int16( a.x - b.x, a.y - b.y, a.z - b.z );
      }

      /// <summary>
      /// Adds two vectors.
      /// </summary>
      public static Vector3Int16 operator +( Vector3Int16 a, Vector3Int16 b )
      {
         return new Vector3Int16( a.x + b.x, a.y + b.y, a.z + b.z );
      }

      /// <summary>
      /// Multiplies two vectors component-wise.
      /// </summary>
      public static Vector3Int16 operator *( Vector3Int16 a, Vector3Int16 b )
      {
         return new Vector3Int16( a.x * b.x, a.y * b.y, a.z * b.z );
      }

      /// <summary>
      /// Multiplies one vector at size of the other.
      /// </summary>
      public static Vector3Int16 operator *( Vector3Int16 a, int b )
      {
         // The scalar is a full int, so the product can leave short range before it is narrowed,
         // for example 200 * 200 = 40000, which wraps.
         return new Vector3Int16( a.x * b, a.y * b, a.z * b );
      }

      /// <summary>
      /// Returns true if the vectors are equal.
      /// </summary>
      public static bool operator ==( Vector3Int16 a, Vector3Int16 b )
      {
         return a.x == b.x && a.y == b.y && a.z == b.z;
      }

      /// <summary>
      /// Returns true if the given object is a vector equal to this vector.
      /// </summary>
      public override bool Equals( object obj )
      {
         // The exact runtime type is compared, so a boxed Vector3Int with the same components also
         // counts as equal.
         if ( obj?.GetType() == kType_Vector3Int16 )
         {
            Vector3Int16 o = ( Vector3Int16 )obj;
            return this.x == o.x && this.y == o.y && this.z == o.z;
         }
         else if ( obj?.GetType() == kType_Vector3Int )
         {
            Vector3Int o = ( Vector3Int )obj;
            return this.x == o.x && this.y == o.y && this.z == o.z;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Returns true if the vectors are not equal.
      /// </summary>
      public static bool operator !=( Vector3Int16 a, Vector3Int16 b )
      {
         return a.x != b.x || a.y != b.y || a.z != b.z;
      }

      /// <summary>
      /// Returns HashCode.
      /// </summary>
      public override int GetHashCode()
      {
         // Weights the components differently so that a change in one axis shifts the hash: (1, 0,
         // 0) gives 65536, (0, 1, 0) gives 36864 and (0, 0, 1) gives 1.
         return this.x * 65536 + this.y * 36864 + this.z;
      }

      /// <summary>
      /// Converts a Vector3Int to UnityEngine.vector3.
      /// </summary>
      public static explicit operator Vector3( Vector3Int16 a )
      {
         return new Vector3( a.x, a.y, a.z );
      }

      /// <summary>
      /// A cast to short truncates toward zero, unlike FloorToInt: 2.7 gives 2 and -2.7 gives -2.
      /// </summary>
      public static explicit operator Vector3Int16( Vector3 a )
      {
         return new Vector3Int16( ( short )a.x, ( short )a.y, ( short )a.z );
      }

      /// <summary>
      /// Converts a Vector2Int to Vector3Int16.
      /// </summary>
      public static explicit operator Vector3Int16( Vector2Int a )
      {
         // z is always set to 0, and x and y are narrowed to short.
         return new Vector3Int16( ( short )a.x, ( short )a.y, 0 );
      }

      /// <summary>
      /// Converts a Vector2Int16 to Vector3Int16.
      /// </summary>
      public static explicit operator Vector3Int16( Vector2Int16 a )
      {
         return new Vector3Int16( a.x, a.y, 0 );
      }

      /// <summary>
      /// Converts a Vector3Int16 to Vector2Int.
      /// </summary>
      public static explicit operator Vector2Int( Vector3Int16 a )
      {
         return new Vector2Int( a.x, a.y );
      }

      /// <summary>
      /// Converts a Vector3Int16 to Vector2Int16.
      /// </summary>
      public static explicit operator Vector2Int16( Vector3Int16 a )
      {
         return new Vector2Int16( a.x, a.y );
      }

      /// <summary>
      /// Converts a Vector3Int16 to Vector3Int.
      /// </summary>
      public static implicit operator Vector3Int( Vector3Int16 a )
      {
         // Widening from short to int never loses data, so this conversion can be implicit.
         return new Vector3Int( a.x, a.y, a.z );
      }

      /// <summary>
      /// Converts a Vector3Int to Vector3Int16.
      /// </summary>
      public static implicit operator Vector3Int16( Vector3Int a )
      {
         // This conversion is implicit even though it narrows from int to short. Values outside
         // the short range wrap without notice, so 70000 becomes 4464.
         return new Vector3Int16( ( short )a.x, ( short )a.y, ( short )a.z );
      }

   }
} // NS
