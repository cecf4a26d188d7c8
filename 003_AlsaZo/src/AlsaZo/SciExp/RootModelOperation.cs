/*
 * Rotates, rescales and explodes a model hierarchy under Root, with each action wrapped in
 * SyncIdentity ownership calls. Every public method is an async void action that follows the same
 * sequence: call ClaimOwner on any SyncIdentity it finds, wait 0.1 s of game time, apply the
 * change, wait again, then call UnClaimOwner. RotateModels and Scale change Root itself, while
 * AutoBreak works on Root's direct children using the poses stored in map.
 */
using AlsaZo.Asyncoroutine;
using AlsaZo.Tweening;
using System;
using UnityEngine;

namespace AlsaZo.SciExp
{
    public class RootModelOperation : MonoBehaviour
    {
        /// <summary>
        /// Target local pose for one child, used by AutoBreak.
        /// </summary>
        [Serializable]
        public class SerializablePose
        {
            public Vector3 Position;
            public Quaternion Rotation;
        }

        /// <summary>
        /// Maps a child of Root to the local pose AutoBreak tweens it to; children without an entry
        /// are left in place.
        /// </summary>
        [Serializable]
        public class TransformMap : SerializableDictionary<Transform, SerializablePose>
        {
        }

        public Transform Root;

        // In Euler Angle
        public float YawAngle = 30;

        public float Duration = 0.05f;
        public float ScaleOffset = 0.1f;

        public float MaxScale = 1.5f;
        public float MinScale = 0.5f;

        /// <summary>
        /// Scale that ResetScale restores; it is not clamped to MinScale or MaxScale.
        /// </summary>
        public Vector3 OriginalScale = new Vector3(0.5f, 0.5f, 0.5f);

        public TransformMap map = new TransformMap();

        [InspectFunction]
        public async void RotateModels(bool Positive)
        {
            SyncIdentity mark_owner;
            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.ClaimOwner();
            }

            // The change starts only after the claim and this 0.1 s game-time wait.
            await new WaitForGameTime(0.1f);

            // Only the world yaw is kept and pitch and roll are set to zero, so with YawAngle 30 a
            // yaw of 350 becomes 380, which Euler treats as 20.
            var rot = Root.rotation;
            var rot_y = rot.eulerAngles.y;
            rot_y += Positive ? YawAngle : -YawAngle;
            var to = Quaternion.Euler(0, rot_y, 0);

            Root.TweenToRotation(to, Space.World, Duration);

            // Waits out the tween plus 0.1 s so ownership is released only after the rotation has
            // finished.
            await new WaitForGameTime(Duration + 0.1f);
            
            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.UnClaimOwner();
            }
        }

        [InspectFunction]
        public async void Scale(bool Positive)
        {
            SyncIdentity mark_owner;
            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.ClaimOwner();
            }

            await new WaitForGameTime(0.1f);

            // Reads only the x component and writes a uniform scale, so non-uniform scales are
            // flattened: with x at 1.45 and ScaleOffset 0.1 the result is 1.55, clamped to 1.5 on
            // all axes.
            var scale = Root.localScale.x;
            scale = Mathf.Clamp(Positive ? scale + ScaleOffset : scale - ScaleOffset, MinScale, MaxScale);
            var to = Vector3.one * scale;
            Root.localScale = to;

            await new WaitForGameTime(0.1f);

            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.UnClaimOwner();
            }
        }

        [InspectFunction]
        public async void ResetScale()
        {
            SyncIdentity mark_owner;
            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.ClaimOwner();
            }

            await new WaitForGameTime(0.1f);
            Root.localScale = OriginalScale;

            await new WaitForGameTime(0.1f);

            if (SyncIdentity.Get(Root.gameObject, out mark_owner))
            {
                mark_owner.UnClaimOwner();
            }
        }

        [InspectFunction]
        public async void AutoBreak()
        {
            // Explode.
            SyncIdentity sync_marker;
            // Iterating a Transform visits only its direct children, so deeper descendants are
            // neither claimed nor moved.
            foreach (Transform item in Root)
            {
                if (SyncIdentity.Get(item.gameObject, out sync_marker))
                {
                    sync_marker.ClaimOwner();
                }
            }

            await new WaitForGameTime(0.1f);

            foreach (Transform item in Root)
            {
                if (map.TryGetValue(item, out var pose))
                {
                    // Poses are local to each child's parent and are reached within 0.1 s.
                    item.TweenToPositionAndRotation(pose.Position, pose.Rotation, Space.Self, 0.1f);
                }
            }

            // Holds ownership for 1 s, well past the 0.1 s tweens, before releasing every child.
            await new WaitForGameTime(1);

            foreach (Transform item in Root)
            {
                if (SyncIdentity.Get(item.gameObject, out sync_marker))
                {
                    sync_marker.UnClaimOwner();
                }
            }
        }
    }
}
