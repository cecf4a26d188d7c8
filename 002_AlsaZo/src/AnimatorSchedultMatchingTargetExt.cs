/*
 * Extension methods on Animator that pack a target-matching request into a
 * ScheduleMatchingTargetParameter and pass it to the tween manager returned by
 * PETweenExtension.GetTweenManager(). The request holds the avatar body part to move, the target
 * position and rotation, the weights from the MatchTargetWeightMask, the state or tag to watch,
 * and a normalized time window. String overloads hash their names with Animator.StringToHash and
 * then build the same parameter as the int overloads. A null StartNormalizedTime sets
 * DynamicStartNormalizedTime and leaves FixedStartNormalizedTime at 0, and a positive delayTime
 * sets startCheckTime to Time.time plus the delay. CancelAllMatchingTargetSchedules asks the same
 * manager to drop this animator's schedules.
 */
using AlsaZo.Tweening;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Stateless static class: each scheduling method builds one new parameter object and ends with
    /// exactly one ScheduleMatchingTarget call, so two calls in a row create two separate requests.
    /// </summary>
    public static class AnimatorSchedultMatchingTargetExt
    {
        /// <summary>
        /// animator识别的State Name，带好layerName+stateName
        /// </summary>
        public static void ScheduleMatchingTargetAtState(this Animator animator, string TargetStateFullName, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation, MatchTargetWeightMask weightMask, float? StartNormalizedTime)
        {
            // Hashing here makes this overload produce the same request as the int overload below.
            // That overload takes no end time, interrupt flag, complete flag or delay.
            ScheduleMatchingTargetAtState(animator, Animator.StringToHash(TargetStateFullName), avatarTarget, Position, Rotation, weightMask, StartNormalizedTime);
        }

        /// <summary>
        /// Short form. The fields it does not assign, including EndNormalizedTime,
        /// CompletePrevMatchingTargetAction and startCheckTime, keep whatever
        /// ScheduleMatchingTargetParameter's constructor gives them.
        /// </summary>
        public static void ScheduleMatchingTargetAtState(this Animator animator, int TargetStateFullNameHash, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime)
        {
            var scheduleParam = new ScheduleMatchingTargetParameter();
            scheduleParam.Animator = animator;
            scheduleParam.avatarTarget = avatarTarget;
            scheduleParam.TargetStateHash = TargetStateFullNameHash;
            scheduleParam.TargetPosition = Position;
            scheduleParam.TargetRotation = Rotation;
            // Only positionXYZWeight and rotationWeight are copied out of the mask, and every
            // other overload does the same.
            scheduleParam.MatchingPositionWeight = weightMask.positionXYZWeight;
            scheduleParam.MatchingRotationWeight = weightMask.rotationWeight;
            scheduleParam.matchingTargetType = ScheduleMatchingTargetParameter.MatchingTargetType.ByStateHash;
            // Example: null gives Dynamic = true and Fixed = 0. 0.25f gives Dynamic = false and
            // Fixed = 0.25.
            scheduleParam.DynamicStartNormalizedTime = StartNormalizedTime == null;
            scheduleParam.FixedStartNormalizedTime = StartNormalizedTime != null ? StartNormalizedTime.Value : 0;
            
            scheduleParam.InterruptPrevMatchingTarget = true;// 强制打断之前的任务
            
            PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
        }

        /// <summary>
        /// Full form by state name. The presence of StartNormalizedTime picks between the two
        /// factory methods, and the name is passed on unhashed to the factory.
        /// </summary>
        public static void ScheduleMatchingTargetAtState(this Animator animator, string TargetStateFullName, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, float EndNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            // A fixed start needs the value, so only this branch reads StartNormalizedTime.Value.
            // The else branch never touches it, which is why null is allowed.
            if (StartNormalizedTime != null)
            {
                var scheduleParam = ScheduleMatchingTargetParameter.CreateFixedStart(animator, TargetStateFullName, Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight,
                    StartNormalizedTime.Value, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                // The factory signatures take no AvatarTarget, so it has to be set on the returned
                // object before scheduling. Leaving this line out would schedule with the
                // factory's default body part.
                scheduleParam.avatarTarget = avatarTarget;

                // Only a positive delay changes startCheckTime. Zero or negative keeps the
                // factory's value. Example: Time.time = 10 and delayTime = 0.5 give startCheckTime
                // = 10.5.
                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
            else
            {
                // Dynamic start: the factory receives only the end time, with no start value.
                var scheduleParam = ScheduleMatchingTargetParameter.CreateDynamicStart(animator, TargetStateFullName, Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight,
                    EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
        }

        /// <summary>
        /// Same flow as the string overload above. The caller supplies the full-path hash, so no
        /// hashing happens in this method.
        /// </summary>
        public static void ScheduleMatchingTargetAtState(this Animator animator, int TargetStateFullNameHash, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, float EndNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            if (StartNormalizedTime != null)
            {
                // Same fixed-start factory, here called with the int hash instead of the name.
                var scheduleParam = ScheduleMatchingTargetParameter.CreateFixedStart(animator, TargetStateFullNameHash, Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight
                    , StartNormalizedTime.Value, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
            else
            {
                // Dynamic-start factory called with the hash. avatarTarget and the delay are
                // applied afterwards, as in the other branches.
                var scheduleParam = ScheduleMatchingTargetParameter.CreateDynamicStart(animator, TargetStateFullNameHash, Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight,
                    EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
        }

        /// <summary>
        /// Cancellation is keyed by the Animator instance. It goes through the same manager, so it
        /// can reach requests made by any overload here.
        /// </summary>
        public static void CancelAllMatchingTargetSchedules(this Animator animator)
        {
            // Passing the animator limits the cancel to that animator's schedules and leaves other
            // animators untouched.
            PETweenExtension.GetTweenManager().CancelAllMatchingTargetSchedule(animator);
        }

        /// <summary>
        /// Tag variant: the request watches a state tag rather than one state, using the ByTag
        /// factories. Everything else follows the state-based overloads, including the body part
        /// and delay handling.
        /// </summary>
        public static void ScheduleMatchingTargetAtStatesOfTag(this Animator animator, string TargetStateTagFullName, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, float EndNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            if (StartNormalizedTime != null)
            {
                // Fixed-start tag factory. The tag string is passed through without being hashed
                // in this method.
                var scheduleParam = ScheduleMatchingTargetParameter.CreateFixedStartByTag(animator, TargetStateTagFullName,
                    Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight, StartNormalizedTime.Value, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
            else
            {
                var scheduleParam = ScheduleMatchingTargetParameter.CreateDynamicStartByTag(animator, TargetStateTagFullName,
                    Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
        }

        /// <summary>
        /// Tag variant taking the tag hash, so no hashing happens in this method.
        /// </summary>
        public static void ScheduleMatchingTargetAtStatesOfTag(this Animator animator, int TargetStateTagFullNameHash, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, float EndNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            if (StartNormalizedTime != null)
            {
                var scheduleParam = ScheduleMatchingTargetParameter.CreateFixedStartByTag(animator, TargetStateTagFullNameHash,
                    Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight, StartNormalizedTime.Value, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
            else
            {
                var scheduleParam = ScheduleMatchingTargetParameter.CreateDynamicStartByTag(animator, TargetStateTagFullNameHash,
                    Position, Rotation, weightMask.positionXYZWeight, weightMask.rotationWeight, EndNormalizedTime, InterruptCurrentMatchingTarget, CompleteMatchingTarget);
                scheduleParam.avatarTarget = avatarTarget;

                if (delayTime > 0)
                    scheduleParam.startCheckTime = Time.time + delayTime;

                PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
            }
        }

        /// <summary>
        /// No end time is taken. The request uses ByStateHashAndEndValueByFloatParam with
        /// EndNormalizedTime = null, and FloatParameterHash names the float parameter tied to that
        /// end.
        /// </summary>
        public static void ScheduleMatchingTargetAtStateByParameter(this Animator animator, int TargetStateFullNameHash, int FloatParameterHash, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            // Built directly with an object initializer, because there is no factory for this
            // match type. Every relevant field, avatarTarget included, is set in one place.
            var scheduleParam = new ScheduleMatchingTargetParameter()
            {
                Animator = animator,
                avatarTarget = avatarTarget,
                TargetPosition = Position,
                TargetRotation = Rotation,
                TargetStateHash = TargetStateFullNameHash,
                CompletePrevMatchingTargetAction = CompleteMatchingTarget,
                FloatParameterHash = FloatParameterHash,
                matchingTargetType = ScheduleMatchingTargetParameter.MatchingTargetType.ByStateHashAndEndValueByFloatParam,
                startCheckTime = 0,
                InterruptPrevMatchingTarget = InterruptCurrentMatchingTarget,
                MatchingPositionWeight = weightMask.positionXYZWeight,
                MatchingRotationWeight = weightMask.rotationWeight,
                DynamicStartNormalizedTime = StartNormalizedTime == null,
                EndNormalizedTime = null,
                FixedStartNormalizedTime = StartNormalizedTime != null ? StartNormalizedTime.Value : 0,
            };

            // Example: delayTime = 0 leaves startCheckTime at 0. delayTime = 1 at Time.time = 3
            // makes it 4.
            if (delayTime > 0)
                scheduleParam.startCheckTime = Time.time + delayTime;

            PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
        }

        /// <summary>
        /// String form of the float-parameter overload. Both the full state path and the parameter
        /// name are hashed, and the rest matches the int overload field for field.
        /// </summary>
        public static void ScheduleMatchingTargetAtStateByParameter(this Animator animator, string TargetStateFullPathName, string FloatParameterName, AvatarTarget avatarTarget, Vector3 Position, Quaternion Rotation,
            MatchTargetWeightMask weightMask, float? StartNormalizedTime, bool InterruptCurrentMatchingTarget = true, bool CompleteMatchingTarget = true, float delayTime = 0)
        {
            var scheduleParam = new ScheduleMatchingTargetParameter()
            {
                Animator = animator,
                avatarTarget = avatarTarget,
                TargetPosition = Position,
                TargetRotation = Rotation,
                TargetStateHash = Animator.StringToHash(TargetStateFullPathName),
                CompletePrevMatchingTargetAction = CompleteMatchingTarget,
                FloatParameterHash = Animator.StringToHash(FloatParameterName),
                matchingTargetType = ScheduleMatchingTargetParameter.MatchingTargetType.ByStateHashAndEndValueByFloatParam,
                startCheckTime = 0,
                InterruptPrevMatchingTarget = InterruptCurrentMatchingTarget,
                MatchingPositionWeight = weightMask.positionXYZWeight,
                MatchingRotationWeight = weightMask.rotationWeight,
                DynamicStartNormalizedTime = StartNormalizedTime == null,
                EndNormalizedTime = null,
                FixedStartNormalizedTime = StartNormalizedTime != null ? StartNormalizedTime.Value : 0,
            };

            // Delay handling is the same as in the int overload: only a positive delayTime
            // replaces the 0 set above.
            if (delayTime > 0)
                scheduleParam.startCheckTime = Time.time + delayTime;

            PETweenExtension.GetTweenManager().ScheduleMatchingTarget(scheduleParam);
        }

    }
}
