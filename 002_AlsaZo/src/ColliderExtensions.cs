/*
 * Extension methods for Unity colliders. Some shift a collider's local center so that a chosen
 * corner or end sits on the transform's pivot, and one computes the world-space end points of a
 * capsule's inner segment. Others fit a box collider to world bounds, sample random points on a
 * collider, and toggle enabled on collections of colliders. The methods share no state; each reads
 * and writes only the collider or collection passed in. The alignment methods read size, radius or
 * height when called, so set those first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    public static class ColliderExtensions
    {
        /// <summary>
        /// Moves the center by half the size on every axis so that the named corner lands on the
        /// local origin. For example, size (2,4,6) with LeftDownBack gives center (1,2,3), so the
        /// box spans 0..2, 0..4 and 0..6. An alignment value not listed leaves the center
        /// unchanged.
        /// </summary>
        public static void AlignAnchor(this BoxCollider boxCollider, BoxAnchorAlignment alignment)
        {
            switch (alignment)
            {
                case BoxAnchorAlignment.Center:          boxCollider.center = Vector3.zero; break;
                case BoxAnchorAlignment.LeftDownBack:    boxCollider.center = new Vector3(boxCollider.size.x / 2, boxCollider.size.y / 2, boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.LeftDownForward: boxCollider.center = new Vector3(boxCollider.size.x / 2, boxCollider.size.y / 2, -boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.LeftUpBack:      boxCollider.center = new Vector3(boxCollider.size.x / 2, -boxCollider.size.y / 2, boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.LeftUpForward:   boxCollider.center = new Vector3(boxCollider.size.x / 2, -boxCollider.size.y / 2, -boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.RightDownBack:   boxCollider.center = new Vector3(-boxCollider.size.x / 2, boxCollider.size.y / 2, boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.RightDownForward:boxCollider.center = new Vector3(-boxCollider.size.x / 2, boxCollider.size.y / 2, -boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.RightUpBack:     boxCollider.center = new Vector3(-boxCollider.size.x / 2, -boxCollider.size.y / 2, boxCollider.size.z / 2); break;
                case BoxAnchorAlignment.RightUpForward:  boxCollider.center = new Vector3(-boxCollider.size.x / 2, -boxCollider.size.y / 2, -boxCollider.size.z / 2); break;
            }
        }

        /// <summary>
        /// Only local y moves. Top places the center one radius below the pivot, so the sphere's
        /// top touches it; Bottom mirrors that.
        /// </summary>
        public static void AlignAnchor(this SphereCollider sphereCollider, SphereAnchorAlignment alignment)
        {
            switch (alignment)
            {
                case SphereAnchorAlignment.Center: sphereCollider.center = Vector3.zero; break;
                case SphereAnchorAlignment.Top: sphereCollider.center = new Vector3(0, -sphereCollider.radius, 0); break;
                case SphereAnchorAlignment.Bottom: sphereCollider.center = new Vector3(0, +sphereCollider.radius, 0); break;
            }
        }

        /// <summary>
        /// Offsets along local y by half the height whatever the capsule's direction, so height 2
        /// with Top gives center (0,-1,0).
        /// </summary>
        public static void AlignAnchor(this CapsuleCollider capsuleCollider, SphereAnchorAlignment alignment)
        {
            switch (alignment)
            {
                case SphereAnchorAlignment.Center: capsuleCollider.center = Vector3.zero; break;
                case SphereAnchorAlignment.Top: capsuleCollider.center = new Vector3(0, -capsuleCollider.height / 2, 0); break;
                case SphereAnchorAlignment.Bottom: capsuleCollider.center = new Vector3(0, +capsuleCollider.height / 2, 0); break;
            }
        }

        /// <summary>
        /// Returns the world-space centers of the two end hemispheres. halfHeightOffset is half the
        /// height minus the radius, clamped to zero; height 1 and radius 0.75 give 0, so both
        /// points coincide.
        /// </summary>
        public static void GetPoints(this CapsuleCollider capsuleCollider, out Vector3 StartPoint, out Vector3 EndPoint)
        {
            float radius = capsuleCollider.radius;
            float height = capsuleCollider.height;
            float halfHeightOffset = Mathf.Max(0.0f, height / 2.0f - radius);
            // Direction 0 or 1 picks the X or Y axis; any other value falls through to Z.
            switch (capsuleCollider.direction)
            {
                case 0 /* X */:
                    StartPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.left * halfHeightOffset);
                    EndPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.right * halfHeightOffset);
                    break;
                case 1 /* Y */:
                    StartPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.down * halfHeightOffset);
                    EndPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.up * halfHeightOffset);
                    break;
                default /* Z */:
                    StartPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.back * halfHeightOffset);
                    EndPoint = capsuleCollider.transform.TransformPoint(capsuleCollider.center + Vector3.forward * halfHeightOffset);
                    break;
            }
        }

        public static void SetBounds(this BoxCollider boxCollider, Bounds bounds)
        {
            // The center goes through the full inverse transform, including position.
            boxCollider.center = boxCollider.transform.InverseTransformPoint(bounds.center);
            // InverseTransformVector ignores translation, so only rotation and scale convert the
            // world size.
            boxCollider.size = boxCollider.transform.InverseTransformVector(bounds.size);
        }

        public static Vector3 GetRandomPointOnCollider(this Collider collider)
        {
            Bounds b = collider.bounds;
            // The largest dimension exceeds the distance from the center to any bounds corner,
            // which is at most about 0.87 of it. The sampled point therefore always lies outside
            // the bounds.
            float radius = Mathf.Max(b.size.x, b.size.y, b.size.z);
            Vector3 randomPoint = b.center + Random.onUnitSphere * radius;
            // Projecting the outside point back onto the collider yields a point on its surface.
            return collider.ClosestPoint(randomPoint);
        }
        
        public static Vector3 GetRandomPointOnColliderBounds(this Collider collider)
        {
            Bounds b = collider.bounds;
            float radius = Mathf.Max(b.size.x, b.size.y, b.size.z);
            Vector3 randomPoint = b.center + Random.onUnitSphere * radius;
            // Same sampling, but the result lies on the faces of the axis-aligned bounds box
            // rather than on the collider's shape.
            return collider.ClosestPointOnBounds(randomPoint);
        }

        public static void SetEnable<T>(this T[] array, bool enabled) where T : Collider
        {
            for (int i = 0; i < array.Length; i++)
            {
                T comp = array[i];
                comp.enabled = enabled;
            }
        }

        /// <summary>
        /// Walks the list by index instead of enumerating it.
        /// </summary>
        public static void SetEnable<T>(this IList<T> list, bool enabled) where T : Collider
        {
            for (int i = 0; i < list.Count; i++)
            {
                T comp = list[i];
                comp.enabled = enabled;
            }
        }
    }
}
