/*
 * Defines the rotation modes for transform tweens. It also holds the state for moving a transform
 * from a start pose to a target pose, or toward another transform, over a duration in a chosen
 * Space. The movement can be linear or not, and a callback runs when it completes.
 */
using System;
using UnityEngine;


namespace AlsaZo.Tweening
{
    public enum TweenTransformRotationMode
    {
        AlignToTargetTransform,
        AlignToMoveDirection
    }

    struct TransformTweener
    {
        internal Space space;
        internal Transform transform;
        internal Vector3 startPosition;
        internal Quaternion startRotation;
        internal Vector3 targetPosition;
        internal Quaternion targetRotation;

        internal float starttime;
        internal float duration;
        internal bool linearTween;
        internal bool ToTargetTransform;
        internal Transform targetTransform;
        internal Action onComplete;
    }
}
