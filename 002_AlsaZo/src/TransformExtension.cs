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
    }
}
