using System;
using UnityEngine;

namespace AlsaZo
{
    public static class TransformExtension
    {
        /// <summary>
        /// Calls the action on each direct child, not on deeper descendants.
        /// </summary>
        public static void ForEachChildren(this Transform transform, Action<Transform> action)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                action(transform.GetChild(i));
            }
        }

        public static Pose GetPose(this Transform transform, Space space)
        {
            return space == Space.World
                ? new Pose(transform.position, transform.rotation)
                : new Pose(transform.localPosition, transform.localRotation);
        }

        public static void SetPose(this Transform transform, Pose pose, Space space)
        {
            if (space == Space.World)
            {
                transform.SetPositionAndRotation(pose.position, pose.rotation);
            }
            else
            {
                transform.localPosition = pose.position;
                transform.localRotation = pose.rotation;
            }
        }

        /// <summary>
        /// Sets localScale to scale while keeping the world point pivot where it is, as if the
        /// object were scaled about pivot along its own axes.
        /// </summary>
        public static void ScaleAround(this Transform transform, Vector3 pivot, Vector3 scale)
        {
            var parent = transform.parent;
            var localPivot = parent ? parent.InverseTransformPoint(pivot) : pivot;
            var oldScale = transform.localScale;
            // The pivot's offset in the object's own axes grows by the per-axis scale ratio.
            var offset = Quaternion.Inverse(transform.localRotation) * (transform.localPosition - localPivot);
            offset = Vector3.Scale(offset, new Vector3(scale.x / oldScale.x, scale.y / oldScale.y, scale.z / oldScale.z));
            transform.localScale = scale;
            transform.localPosition = localPivot + transform.localRotation * offset;
        }
    }
}
