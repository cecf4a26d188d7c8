/*
 * State for moving one transform after a target transform. It holds speed and turn limits with
 * their accelerations, a stopping distance, optional rotation by mode and a completion callback.
 * The current velocity and angular speed are carried from one update to the next.
 */
using System;
using UnityEngine;


namespace AlsaZo.Tweening
{
    struct TransformChaseTweener
    {
        internal Transform transform;
        internal Transform targetTransform;

        internal float maxVelocity;
        internal float maxAngularSpeed;
        internal float stoppingDistance;
        internal float accelerationVelocity;
        internal float accelerationAngular;

        internal float startTime;

        internal Action onComplete;

        internal bool Rotate;
        internal TweenTransformRotationMode tweenRotationMode;

        internal float velocity;
        internal float angularSpeed;

    }
}
