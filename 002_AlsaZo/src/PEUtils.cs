using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AlsaZo
{
    /// <summary>
    /// The library's small shared helpers.
    /// </summary>
    public static class PEUtils
    {
        /// <summary>
        /// Writes 4 bytes, little-endian, and returns the offset after them.
        /// </summary>
        public static int WriteInt(int value, byte[] buffer, int offset)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
            return offset + 4;
        }

        public static int WriteFloat(float value, byte[] buffer, int offset)
        {
            return WriteInt(BitConverter.SingleToInt32Bits(value), buffer, offset);
        }

        /// <summary>
        /// Reads 4 bytes, little-endian, at the offset; the caller advances.
        /// </summary>
        public static int ReadInt(byte[] buffer, int offset)
        {
            return buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24);
        }

        public static float ReadFloat(byte[] buffer, int offset)
        {
            return BitConverter.Int32BitsToSingle(ReadInt(buffer, offset));
        }

        /// <summary>
        /// Destroys at once outside play mode, at the end of the frame in it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (Application.isPlaying)
            {
                Object.Destroy(obj);
            }
            else
            {
                Object.DestroyImmediate(obj);
            }
        }

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static bool HasComponent<T>(GameObject gameObject)
        {
            return gameObject.GetComponent<T>() != null;
        }

        /// <summary>
        /// Looks on the object and its parents; component is null when none has one.
        /// </summary>
        public static bool HasComponentInParent<T>(Component target, out T component) where T : Component
        {
            component = target.GetComponentInParent<T>();
            return component != null;
        }

        /// <summary>
        /// The screen's size in metres, from its pixels and dots per inch; false, with zeros, when
        /// the display doesn't tell its dpi.
        /// </summary>
        public static bool GetPhysicalScreenSize(out float width, out float height)
        {
            float dpi = Screen.dpi;
            if (dpi <= 0)
            {
                width = height = 0;
                return false;
            }
            width = Screen.width / dpi * 0.0254f;
            height = Screen.height / dpi * 0.0254f;
            return true;
        }

        /// <summary>
        /// Where the ray meets the plane; false, with point zero, when it runs parallel or away.
        /// </summary>
        public static bool GetRaycastPoint(Plane plane, Ray ray, out Vector3 point)
        {
            float enter;
            bool hit = plane.Raycast(ray, out enter);
            point = hit ? ray.GetPoint(enter) : Vector3.zero;
            return hit;
        }

        /// <summary>
        /// Marks an object changed so the editor saves it; nothing to do in a player.
        /// </summary>
        public static void SetDirty(this Object obj)
        {
#if UNITY_EDITOR
            UnityEditor.EditorUtility.SetDirty(obj);
#endif
        }

        /// <summary>
        /// Destroys the object's component of that type, if it has one.
        /// </summary>
        public static void DestroyComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component != null)
            {
                Destroy(component);
            }
        }

        /// <summary>
        /// A screen distance in pixels as inches on the screen. Where the dpi is unknown (0) a
        /// desktop screen's 96 is taken.
        /// </summary>
        public static float GetPhysicalDistanceOfScreenSpace(float pixels)
        {
            var dpi = Screen.dpi;
            return pixels / (dpi > 0 ? dpi : 96f);
        }

        /// <summary>
        /// Turns the transform toward rotation by at most speed degrees per second of this frame.
        /// </summary>
        public static void RotateTo(Transform transform, Quaternion rotation, float speed)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, speed * Time.deltaTime);
        }

        /// <summary>
        /// Writes x, y, z as 12 bytes and returns the offset after them.
        /// </summary>
        public static int WriteVector3(Vector3 value, byte[] buffer, int offset)
        {
            offset = WriteFloat(value.x, buffer, offset);
            offset = WriteFloat(value.y, buffer, offset);
            return WriteFloat(value.z, buffer, offset);
        }

        public static Vector3 ReadVector3(byte[] buffer, int offset)
        {
            return new Vector3(ReadFloat(buffer, offset), ReadFloat(buffer, offset + 4), ReadFloat(buffer, offset + 8));
        }

        /// <summary>
        /// Writes x, y, z, w as 16 bytes and returns the offset after them.
        /// </summary>
        public static int WriteQuaternion(Quaternion value, byte[] buffer, int offset)
        {
            offset = WriteFloat(value.x, buffer, offset);
            offset = WriteFloat(value.y, buffer, offset);
            offset = WriteFloat(value.z, buffer, offset);
            return WriteFloat(value.w, buffer, offset);
        }

        public static Quaternion ReadQuaternion(byte[] buffer, int offset)
        {
            return new Quaternion(ReadFloat(buffer, offset), ReadFloat(buffer, offset + 4),
                ReadFloat(buffer, offset + 8), ReadFloat(buffer, offset + 12));
        }

        /// <summary>
        /// True when length elements match from each offset; false when either array is too short.
        /// </summary>
        public static bool CompareArray<T>(T[] a, int aOffset, T[] b, int bOffset, int length)
        {
            if (a.Length - aOffset < length || b.Length - bOffset < length)
            {
                return false;
            }
            var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
            for (int i = 0; i < length; i++)
            {
                if (!comparer.Equals(a[aOffset + i], b[bOffset + i]))
                {
                    return false;
                }
            }
            return true;
        }

        public static GameObject Instantiate(this GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Object.Instantiate(prefab, position, rotation);
        }
    }
}
