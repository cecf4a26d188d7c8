/*
 * Drives time-based tweens for a Unity scene from one shared coroutine: texture flipbooks on
 * materials, damped animator floats, scheduled animator target matching, transform moves and
 * chases, audio crossfades and clip sequences. Each Add or Schedule method puts a request into its
 * own list and calls StartTweenerCoroutineIfNeed, which starts TweenerLoop only when no loop is
 * running. Each frame the loop runs every handler in a fixed order. Each handler walks its list
 * backwards, drops entries whose Unity object has been destroyed, advances the rest and removes
 * finished ones. When every list is empty the loop ends and clears its handle, so the next request
 * starts a fresh loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo.Tweening
{
    /// <summary>
    /// All tween state lives in the instance lists below, and the shared coroutine runs on this
    /// component.
    /// </summary>
    internal class PETweenManager : SingletonMonobehaviour<PETweenManager>
    {
        /// <summary>
        /// Being static, subscriptions belong to the type rather than to any one instance.
        /// </summary>
        internal static event Action TweenManagerUpdate = null;

        /// <summary>
        /// Non-null while TweenerLoop is running. StartTweenerCoroutineIfNeed uses it as the guard
        /// against starting a second loop, and the loop sets it back to null when it exits.
        /// </summary>
        IEnumerator tweenCoroutine;
        /// <summary>
        /// There is one list per tween kind. NeedTweening keeps the loop alive while any of them
        /// holds an entry.
        /// </summary>
        List<MaterialTextureTweener> materialTextureTweeners = new List<MaterialTextureTweener>();
        List<AnimatorSetFloatTweener> animatorTweeners = new List<AnimatorSetFloatTweener>();
        List<TransformTweener> transformTweeners = new List<TransformTweener>();
        List<TransformChaseTweener> transformChaseTweeners = new List<TransformChaseTweener>();
        List<AudioSourceClipTweener> audioSourceClipTweeners = new List<AudioSourceClipTweener>();
        List<AudioClipSeqTweener> audioSourceSeqClipTweeners = new List<AudioClipSeqTweener>();
        /// <summary>
        /// Pending MatchTarget requests. Each one stays until its state matches and MatchTarget is
        /// issued, its animator is destroyed, or CancelAllMatchingTargetSchedule removes it.
        /// </summary>
        List<ScheduleMatchingTargetParameter> animatorScheduledMatchTargetParameters = new List<ScheduleMatchingTargetParameter>();

        #region Sound tweener

        /// <summary>
        /// Add background music fade.
        /// </summary>
        internal void AddFadeAudioClip(AudioSource audioSource, AudioClip clip, float targetVolume, float totalTime)
        {
            // The fade is timed from now. The first half of totalTime ramps the volume down from 1
            // to 0. The second half swaps in the new clip and ramps from 0 up to targetVolume.
            var tweener = new AudioSourceClipTweener();
            tweener.audioSource = audioSource;
            tweener.newClip = clip;
            tweener.volume = targetVolume;
            tweener.startTime = Time.time;
            tweener.totalTime = totalTime;
            audioSourceClipTweeners.Add(tweener);

            StartTweenerCoroutineIfNeed();
        }

        /// <summary>
        /// Plays the audio clip in sequence.
        /// </summary>
        /// <param name="clips">Clip.</param>
        internal void PlayAudioClipInSeq(AudioSource audioSource, AudioClip[] clips, bool loop = false, float timeSpan = 0.5f)
        {
            // clips must hold at least one clip, since clips[0] is read below. currentIndex starts
            // at 0, so playback begins with the first clip.
            var tweener = new AudioClipSeqTweener();
            tweener.audioSource = audioSource;
            tweener.clips = clips;
            tweener.timeSpan = timeSpan;
            tweener.loop = loop;
            tweener.currentIndex = 0;
            audioSourceSeqClipTweeners.Add(tweener);
            // A stopped source that already holds the first clip sees no clip change, so it is
            // started here.
            if (audioSource.clip == clips[0] && !audioSource.isPlaying)
            {
                // Loop is forced off so the source stops at the clip's end, which is how the
                // sequence handler detects that a clip has finished.
                audioSource.loop = false;
                audioSource.Play();
            }

            StartTweenerCoroutineIfNeed();
        }

        /// <summary>
        /// Stops the audio clip sequential tween.
        /// </summary>
        /// <param name="audioSource">Audio source.</param>
        /// <param name="immediately">the last audio clip</param>
        internal void StopAudioClipSequentialTween(AudioSource audioSource, bool immediately)
        {
            // Every sequence on this source is affected, not only the first one found. The loop
            // runs backwards so RemoveAt leaves the indices still to be visited valid.
            if (audioSourceSeqClipTweeners.Count > 0)
            {
                for (int index = audioSourceSeqClipTweeners.Count - 1; index >= 0; index--)
                {
                    var tweener = audioSourceSeqClipTweeners[index];
                    if (tweener.audioSource == audioSource)
                    {
                        if (immediately)
                        {
                            tweener.audioSource.Stop();
                            audioSourceSeqClipTweeners.RemoveAt(index);
                        }
                        else
                        {
                            // For a graceful stop, the sequence shrinks to the clip now playing,
                            // with no gap and no loop. With one clip at index 0, loop false and 0
                            // >= Length - 1, the first frame the source is silent removes the
                            // tweener.
                            tweener.clips = new AudioClip[] { tweener.clips[tweener.currentIndex] };
                            tweener.currentIndex = 0;
                            tweener.timeSpan = 0f;
                            tweener.loop = false;
                            audioSourceSeqClipTweeners[index] = tweener;
                        }
                    }
                }
            }
        }

        #endregion

        #region Matrial texture tweener

        /// <summary>
        /// Add material texture Tween.
        /// </summary>
        internal void AddMaterialTextureTween(Material material, Texture[] textures, int startIdx, float deltaTime, bool loop, Action<Material> onTweenComplete)
        {
            // startIdx names the texture assumed to be showing, and nothing is assigned here. The
            // material keeps its current texture until the first step sets textures[startIdx + 1],
            // wrapped. Setting lastTweenTime to now puts that step just over deltaTime seconds
            // away.
            materialTextureTweeners.Add(new MaterialTextureTweener()
            {
                material = material,
                textures = textures,
                currentIndex = startIdx,
                deltaTime = deltaTime,
                loop = loop,
                lastTweenTime = Time.time,
                onTweenComplete = onTweenComplete
            });

            StartTweenerCoroutineIfNeed();
        }

        #endregion

        #region Animator tweener

        /// <summary>
        /// Schedules the matching target operator on position and rotation
        /// </summary>
        internal void ScheduleMatchingTarget(ScheduleMatchingTargetParameter scheduleParameter)
        {
            // There is no deduplication: scheduling twice for the same animator keeps both
            // entries.
            animatorScheduledMatchTargetParameters.Add(scheduleParameter);
            StartTweenerCoroutineIfNeed();
        }

        internal void CancelAllMatchingTargetSchedule(Animator animator)
        {
            // Walks backwards so RemoveAt does not skip the entry that slides into the freed slot.
            // Only match-target schedules are cancelled; float tweens on the same animator keep
            // running.
            for (int index = animatorScheduledMatchTargetParameters.Count - 1; index >= 0; index--)
            {

                if (animatorScheduledMatchTargetParameters[index].Animator == animator)
                {
                    animatorScheduledMatchTargetParameters.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Add Animator set float smooth Tweener
        /// </summary>
        /// <param name="_animator">Animator.</param>
        /// <param name="targetFloat">Target Float.</param>
        /// <param name="parameterHash">Animator Float Hash.</param>
        /// <param name="dampTimeLength">Damp time length.</param>
        internal void AddAnimatorSetFloatTween(Animator _animator, float targetFloat, int parameterHash, float dampTimeLength, float Delayed = 0f)
        {
            // Damping begins after Delayed seconds and ends dampTimeLength after that.
            animatorTweeners.Add(new AnimatorSetFloatTweener()
            {
                animator = _animator,
                targetValue = targetFloat,
                parameterHash = parameterHash,
                dampTime = dampTimeLength,
                startTime = Time.time + Delayed,
                completeTweenTime = Time.time + Delayed + dampTimeLength
            });
            StartTweenerCoroutineIfNeed();
        }
        #endregion

        #region Transform Tweener

        /// <summary>
        /// Tweens between fixed poses. With Space.World the values are applied as world position
        /// and rotation, otherwise as localPosition and localRotation. The start pose comes from
        /// the arguments, not the transform, so the object jumps to StartPosition on its first
        /// step. This overload sets no onComplete.
        /// </summary>
        internal void AddTransformTweener(Transform _transform, Vector3 StartPosition, Quaternion StartRotation, Vector3 EndPosition, Quaternion EndRotation, float DurationTime, Space space, float Delayed = 0f)
        {
            var tweener = new TransformTweener();
            tweener.space = space;
            tweener.startPosition = StartPosition;
            tweener.startRotation = StartRotation;
            tweener.targetPosition = EndPosition;
            tweener.targetRotation = EndRotation;
            // Delayed only postpones the start; until then the handler leaves the transform
            // untouched.
            tweener.starttime = Time.time + Delayed;
            tweener.duration = DurationTime;
            tweener.transform = _transform;

            transformTweeners.Add(tweener);
            StartTweenerCoroutineIfNeed();
        }


        /// <summary>
        /// Follows a target in world space. The current world pose is captured as the start, and
        /// the target's live pose is read every frame, so a target that moves during the tween is
        /// still reached at the end.
        /// </summary>
        internal void AddTransformTweener(Transform _transform, Transform targetTransform, float DurationTime, float Delayed = 0f, Action onComplete = null, bool linearTween = true)
        {
            var tweener = new TransformTweener();
            tweener.targetTransform = targetTransform;
            tweener.ToTargetTransform = true;
            tweener.starttime = Time.time + Delayed;
            tweener.duration = DurationTime;
            tweener.space = Space.World;

            tweener.transform = _transform;
            tweener.startPosition = _transform.position;
            tweener.startRotation = _transform.rotation;
            tweener.onComplete = onComplete;
            // When true, each frame lerps from the captured start by progress, giving an even
            // pace. When false, it lerps from the transform's current pose, so each frame covers
            // that fraction of what remains: the motion runs ahead early and slows near the end.
            tweener.linearTween = linearTween;

            transformTweeners.Add(tweener);
            StartTweenerCoroutineIfNeed();
        }


        /// <summary>
        /// Chases a target with accelerating speed instead of a fixed duration. Velocity and
        /// angular speed start at the given values, grow by their accelerations each second, and
        /// are capped at the maxima. The chase ends when the next step would come within
        /// StoppingDistance.
        /// </summary>
        internal void AddTransformChaseTweener(Transform _transform, Transform targetTransform, TweenTransformRotationMode tweenRotationMode = TweenTransformRotationMode.AlignToMoveDirection, 
            float MaxVelocity = 1f, float MaxAngularVelcoty = 90f,
            float StartVelocity = 0.5f, float StartAngularSpeed = 60f,
            float Acceleration = 1f, float AngularAcceleration = 20f,
            float StoppingDistance = 0.25f, float Delayed = 0f, Action onComplete = null)
        {
            var tweener = new TransformChaseTweener();
            tweener.targetTransform = targetTransform;
            tweener.transform = _transform;
            tweener.tweenRotationMode = tweenRotationMode;
            tweener.velocity = StartVelocity;
            tweener.angularSpeed = StartAngularSpeed;
            tweener.maxVelocity = MaxVelocity;
            tweener.maxAngularSpeed = MaxAngularVelcoty;
            tweener.stoppingDistance = StoppingDistance;
            tweener.startTime = Time.time + Delayed;
            tweener.accelerationVelocity = Acceleration;
            tweener.accelerationAngular = AngularAcceleration;
            // Rotation is skipped entirely when it could never happen: a zero cap, or zero start
            // angular speed together with zero angular acceleration. Example: a cap of 90, start
            // speed 0 and angular acceleration 20 still rotates, since the speed builds up from 0.
            tweener.Rotate = MaxAngularVelcoty > 0f && (StartAngularSpeed > 0f || AngularAcceleration > 0f);
            tweener.onComplete = onComplete;

            transformChaseTweeners.Add(tweener);
            StartTweenerCoroutineIfNeed();
        }

        #endregion


        /// <summary>
        /// StartCoroutine runs TweenerLoop up to its first yield at once, so a tween added while
        /// the loop is idle gets its first step during the Add call. A tween added while the loop
        /// runs waits for the loop's next pass.
        /// </summary>
        void StartTweenerCoroutineIfNeed()
        {
            if (tweenCoroutine == null)
            {
                tweenCoroutine = TweenerLoop();
                StartCoroutine(tweenCoroutine);
            }
        }

        /// <summary>
        /// Each pass steps every handler once and then yields a frame. Emptiness is checked before
        /// the first pass and after each yield, so lists emptied during a pass end the loop on the
        /// next frame.
        /// </summary>
        IEnumerator TweenerLoop()
        {
            while (NeedTweening())
            {
                HandleMaterialTextureTween();
                HandleAnimatorSetFloatTween();
                HandleMatchingTargetSchedules();
                HandleTransformTween();
                HandleTransformChaseTween();

                HandleAudioSourceClipTweener();
                HandleAudioSourcePlayClipInSeqTweener();

                yield return null;
            }

            // Clearing the handle lets StartTweenerCoroutineIfNeed start a new loop for the next
            // request.
            tweenCoroutine = null;
        }

        /// <summary>
        /// Match-target schedules count as animator work, so pending schedules alone keep the loop
        /// alive even when no animator floats are tweening.
        /// </summary>
        bool NeedTweening()
        {
            var materialTextureTween = materialTextureTweeners.Count > 0;
            var animatorTween = animatorTweeners.Count > 0 || animatorScheduledMatchTargetParameters.Count > 0;
            var transformTween = transformTweeners.Count > 0;
            var transformChaseTween = transformChaseTweeners.Count > 0;
            var audioSourceClipTween = audioSourceClipTweeners.Count > 0;
            var audioSourceSeqClipTween = audioSourceSeqClipTweeners.Count > 0;

            return materialTextureTween || animatorTween || transformTween || transformChaseTween || audioSourceClipTween || audioSourceSeqClipTween;
        }

        /// <summary>
        /// Runs each frame independently of the tween loop, so subscribers are called whether or
        /// not tweens are pending.
        /// </summary>
        private void Update()
        {
            if (TweenManagerUpdate != null)
            {
                TweenManagerUpdate();
            }
        }

        /// <summary>
        /// Flipbook step: a tweener advances at most one texture per frame, once more than
        /// deltaTime has passed since its last step. Example with 3 textures, startIdx 0, deltaTime
        /// 0.1 and no loop: texture 1 shows just past 0.1 s and texture 2 just past 0.2 s. After
        /// one more interval index 2 is the last, so the callback fires and the entry is removed.
        /// With loop set, index 2 wraps to 0 through the modulo.
        /// </summary>
        void HandleMaterialTextureTween()
        {
            if (materialTextureTweeners.Count > 0)
            {
                for (int index = materialTextureTweeners.Count - 1; index >= 0; index--)
                {
                    MaterialTextureTweener tweener = materialTextureTweeners[index];
                    if (!tweener.material)  // if material is null, remove tweener.
                    {
                        materialTextureTweeners.RemoveAt(index);
                        continue;
                    }

                    // if deltaTime is not enough, do nothing.
                    if (Time.time - tweener.lastTweenTime <= tweener.deltaTime)
                        continue;

                    // if material texture doesn't need to loop, remove tweener.
                    if (tweener.loop == false && tweener.currentIndex >= tweener.textures.Length - 1)
                    {
                        // The callback runs before the removal. Entries it adds are appended past
                        // this index, so RemoveAt(index) still removes this tweener.
                        tweener.onTweenComplete?.Invoke(tweener.material);
                        materialTextureTweeners.RemoveAt(index);
                        continue;
                    }

                    tweener.currentIndex = (tweener.currentIndex + 1) % tweener.textures.Length;
                    tweener.lastTweenTime = Time.time;
                    tweener.material.mainTexture = tweener.textures[tweener.currentIndex];
                    materialTextureTweeners[index] = tweener;
                }
            }
        }

        /// <summary>
        /// While the window is open, SetFloat with a damp time moves the parameter part of the way
        /// toward the target each frame. After completeTweenTime the exact target is written and
        /// the entry removed, so the value ends exact even if damping had not converged. Example:
        /// added at t=10 with Delayed 0.5 and dampTime 0.3, it is untouched until 10.5, damped
        /// until 10.8, and snapped on the first frame after 10.8.
        /// </summary>
        void HandleAnimatorSetFloatTween()
        {
            if (animatorTweeners.Count > 0)
            {
                for (int index = animatorTweeners.Count - 1; index >= 0; index--)
                {
                    AnimatorSetFloatTweener tweener = animatorTweeners[index];
                    if (!tweener.animator) // if the game object or animator is null, remove tweener
                    {
                        animatorTweeners.RemoveAt(index);
                        continue;
                    }
                    if (Time.time < tweener.startTime)
                    {
                        continue;
                    }

                    if (Time.time > tweener.completeTweenTime) // if we finish the tween, remove tweener
                    {
                        tweener.animator.SetFloat(tweener.parameterHash, tweener.targetValue);
                        animatorTweeners.RemoveAt(index);
                    }
                    else
                    {
                        tweener.animator.SetFloat(tweener.parameterHash, tweener.targetValue, tweener.dampTime, Time.deltaTime);
                    }

                }
            }
        }

        /// <summary>
        /// Each schedule fires once. It waits for its optional startCheckTime, for layer 0 to leave
        /// any transition, and for layer 0's current state to match TargetStateHash. The match is
        /// against the full path hash, or against the tag hash for ByTagHash. MatchTarget is then
        /// called and the schedule removed. A schedule whose state never matches stays in the list,
        /// keeping the loop running, until its animator is destroyed or it is cancelled.
        /// </summary>
        void HandleMatchingTargetSchedules()
        {
            if (animatorScheduledMatchTargetParameters.Count > 0)
            {
                for (int index = animatorScheduledMatchTargetParameters.Count - 1; index >= 0; index--)
                {
                    var scheduleParameter = animatorScheduledMatchTargetParameters[index];
                    // The time gate is checked before the destroyed-animator check, so a schedule
                    // for a destroyed animator is only dropped once its start time has passed.
                    if (scheduleParameter.startCheckTime.HasValue && scheduleParameter.startCheckTime.Value > Time.time)
                    {
                        continue;
                    }
                    var animator = scheduleParameter.Animator;
                    if (!animator) // if the component or animator is null, remove schedule
                    {
                        animatorScheduledMatchTargetParameters.RemoveAt(index);
                        continue;
                    }

                    if (animator.IsInTransition(0))
                    {
                        // If we are in transition, we should not match target so we need to wait.
                        continue;
                    }

                    // Only layer 0 is read, so states on other layers never satisfy a schedule.
                    var currentStateInfo = scheduleParameter.Animator.GetCurrentAnimatorStateInfo(0);
                    if (scheduleParameter.matchingTargetType == ScheduleMatchingTargetParameter.MatchingTargetType.ByStateHash
                        && currentStateInfo.fullPathHash == scheduleParameter.TargetStateHash)
                    {
                        // When a match is already running and interruption is allowed, it is
                        // interrupted and this schedule stays. The new MatchTarget is then issued
                        // on a later frame once isMatchingTarget reads false.
                        if (animator.isMatchingTarget)
                        {
                            if (scheduleParameter.InterruptPrevMatchingTarget)
                            {
                                // IMPORTANT: we should not remove schedule here, because we may not really interrupt matching target if Unity core doesn't match completely at matching position
                                animator.InterruptMatchTarget(scheduleParameter.CompletePrevMatchingTargetAction);
                            }
                            else
                            {
                                // Do nothing, keep check state util completed
                            }
                        }
                        else if (scheduleParameter.EndNormalizedTime.HasValue)
                        {
                            // DynamicStartNormalizedTime starts matching from the state's current
                            // normalized time; otherwise matching starts from
                            // FixedStartNormalizedTime.
                            animator.MatchTarget(scheduleParameter.TargetPosition,
                                scheduleParameter.TargetRotation,
                                scheduleParameter.avatarTarget,
                                new MatchTargetWeightMask(scheduleParameter.MatchingPositionWeight, scheduleParameter.MatchingRotationWeight),
                                scheduleParameter.DynamicStartNormalizedTime ? currentStateInfo.normalizedTime : scheduleParameter.FixedStartNormalizedTime,
                                scheduleParameter.EndNormalizedTime.Value);
                            animatorScheduledMatchTargetParameters.RemoveAt(index);
                        }
                        else
                        {
                            // Without EndNormalizedTime, MatchTarget's own default end time
                            // applies.
                            animator.MatchTarget(scheduleParameter.TargetPosition,
                                scheduleParameter.TargetRotation,
                                scheduleParameter.avatarTarget,
                                new MatchTargetWeightMask(scheduleParameter.MatchingPositionWeight, scheduleParameter.MatchingRotationWeight),
                                scheduleParameter.DynamicStartNormalizedTime ? currentStateInfo.normalizedTime : scheduleParameter.FixedStartNormalizedTime);
                            animatorScheduledMatchTargetParameters.RemoveAt(index);
                        }
                    }
                    else if (scheduleParameter.matchingTargetType == ScheduleMatchingTargetParameter.MatchingTargetType.ByStateHashAndEndValueByFloatParam
                        && currentStateInfo.fullPathHash == scheduleParameter.TargetStateHash)
                    {
                        if (animator.isMatchingTarget)
                        {
                            if (scheduleParameter.InterruptPrevMatchingTarget)
                            {
                                // IMPORTANT: we should not remove schedule here, because we may not really interrupt matching target if Unity core doesn't match completely at matching position
                                animator.InterruptMatchTarget(scheduleParameter.CompletePrevMatchingTargetAction);
                            }
                            else
                            {
                                // Do nothing, keep check state util completed
                            }
                        }
                        else
                        {
                            // The end time is read from an animator float parameter at the moment
                            // of matching, so the controller's current value decides where the
                            // match ends.
                            var endNormalizedTime = animator.GetFloat(scheduleParameter.FloatParameterHash);
                            animator.MatchTarget(scheduleParameter.TargetPosition,
                                scheduleParameter.TargetRotation,
                                scheduleParameter.avatarTarget,
                                new MatchTargetWeightMask(scheduleParameter.MatchingPositionWeight, scheduleParameter.MatchingRotationWeight),
                                scheduleParameter.DynamicStartNormalizedTime ? currentStateInfo.normalizedTime : scheduleParameter.FixedStartNormalizedTime,
                                endNormalizedTime);
                            animatorScheduledMatchTargetParameters.RemoveAt(index);
                        }
                    }
                    else if (scheduleParameter.matchingTargetType == ScheduleMatchingTargetParameter.MatchingTargetType.ByTagHash
                        && currentStateInfo.tagHash == scheduleParameter.TargetStateHash)
                    {

                        // Same three-way handling as ByStateHash, but TargetStateHash is compared
                        // with the tag hash, so any layer-0 state carrying that tag qualifies.
                        if (animator.isMatchingTarget)
                        {
                            if (scheduleParameter.InterruptPrevMatchingTarget)
                            {
                                // IMPORTANT: we should not remove schedule here, because we may not really interrupt matching target if Unity core doesn't match completely at matching position
                                animator.InterruptMatchTarget(scheduleParameter.CompletePrevMatchingTargetAction);
                            }
                            else
                            {
                                // Do nothing, keep check state util completed
                            }
                        }
                        else if (scheduleParameter.EndNormalizedTime.HasValue)
                        {
                            animator.MatchTarget(scheduleParameter.TargetPosition,
                                scheduleParameter.TargetRotation,
                                scheduleParameter.avatarTarget,
                                new MatchTargetWeightMask(scheduleParameter.MatchingPositionWeight, scheduleParameter.MatchingRotationWeight),
                                scheduleParameter.DynamicStartNormalizedTime ? currentStateInfo.normalizedTime : scheduleParameter.FixedStartNormalizedTime,
                                scheduleParameter.EndNormalizedTime.Value);
                            animatorScheduledMatchTargetParameters.RemoveAt(index);
                        }
                        else
                        {
                            animator.MatchTarget(scheduleParameter.TargetPosition,
                                scheduleParameter.TargetRotation,
                                scheduleParameter.avatarTarget,
                                new MatchTargetWeightMask(scheduleParameter.MatchingPositionWeight, scheduleParameter.MatchingRotationWeight),
                                scheduleParameter.DynamicStartNormalizedTime ? currentStateInfo.normalizedTime : scheduleParameter.FixedStartNormalizedTime);
                            animatorScheduledMatchTargetParameters.RemoveAt(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validity is checked first, then the delay, then the end time. The end test is strictly
        /// greater, so the final pose is set on the first frame after starttime + duration and the
        /// entry removed. Frames before that interpolate with progress = elapsed / duration, which
        /// runs from 0 up to 1. Example: starttime 2, duration 0.5 and Time.time 2.2 give progress
        /// 0.4.
        /// </summary>
        void HandleTransformTween()
        {
            if (transformTweeners.Count > 0)
            {
                for (int index = transformTweeners.Count - 1; index >= 0; index--)
                {
                    TransformTweener transformTweener = transformTweeners[index];
                    if (!transformTweener.transform) // if the game object or transform is null, remove tweener
                    {
                        transformTweeners.RemoveAt(index);
                        continue;
                    }

                    if (transformTweener.ToTargetTransform)
                    {
                        // A followed target that is destroyed ends the tween without a final snap
                        // and without calling onComplete.
                        if (!transformTweener.targetTransform)
                        {
                            transformTweeners.RemoveAt(index);
                            continue;
                        }
                    }

                    if (Time.time < transformTweener.starttime)
                    {
                        continue;
                    }

                    if (Time.time > transformTweener.starttime + transformTweener.duration)
                    {
                        // Only the follow overload sets onComplete, and it is invoked here after
                        // the final snap to the target's pose.
                        if (transformTweener.ToTargetTransform)
                        {
                            transformTweener.transform.SetPositionAndRotation(transformTweener.targetTransform.position, transformTweener.targetTransform.rotation);
                            transformTweener.onComplete?.Invoke();
                        }
                        else
                        {
                            if (transformTweener.space == Space.World)
                            {
                                transformTweener.transform.SetPositionAndRotation(transformTweener.targetPosition, transformTweener.targetRotation);
                            }
                            else
                            {
                                transformTweener.transform.localPosition = transformTweener.targetPosition;
                                transformTweener.transform.localRotation = transformTweener.targetRotation;
                            }
                        }

                        transformTweeners.RemoveAt(index); // remove tweener
                    }
                    else
                    {
                        var progress = (Time.time - transformTweener.starttime) / transformTweener.duration;
                        if (transformTweener.ToTargetTransform)
                        {
                            if (transformTweener.linearTween)
                            {
                                var lerpedPos = Vector3.Lerp(transformTweener.startPosition, transformTweener.targetTransform.position, progress);
                                var lerpedRot = Quaternion.Lerp(transformTweener.startRotation, transformTweener.targetTransform.rotation, progress);
                                transformTweener.transform.SetPositionAndRotation(lerpedPos, lerpedRot);
                            }
                            else
                            {
                                // The start here is the transform's own pose, so each frame's
                                // progress applies to a shrinking remainder.
                                var lerpedPos = Vector3.Lerp(transformTweener.transform.position, transformTweener.targetTransform.position, progress);
                                var lerpedRot = Quaternion.Lerp(transformTweener.transform.rotation, transformTweener.targetTransform.rotation, progress);
                                transformTweener.transform.SetPositionAndRotation(lerpedPos, lerpedRot);
                            }
                        }
                        else
                        {
                            var lerpedPos = Vector3.Lerp(transformTweener.startPosition, transformTweener.targetPosition, progress);
                            var lerpedRot = Quaternion.Lerp(transformTweener.startRotation, transformTweener.targetRotation, progress);
                            if (transformTweener.space == Space.World)
                            {
                                transformTweener.transform.SetPositionAndRotation(lerpedPos, lerpedRot);
                            }
                            else
                            {

                                transformTweener.transform.localPosition = lerpedPos;
                                transformTweener.transform.localRotation = lerpedRot;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each frame the speed grows by acceleration times the frame time, up to its cap. The
        /// object then moves that speed times the frame time along the straight line to the target,
        /// and turns at the capped angular speed. Example: distance 0.6, velocity 0.5, acceleration
        /// 1, cap 1 and deltaTime 0.02 give speed 0.52 and step 0.0104. Since 0.6 - 0.0104 = 0.5896
        /// is not below 0.25, the object moves on.
        /// </summary>
        void HandleTransformChaseTween()
        {
            if (transformChaseTweeners.Count > 0)
            {
                for (int index = transformChaseTweeners.Count - 1; index >= 0; index--)
                {
                    TransformChaseTweener chaseTweener = transformChaseTweeners[index];
                    if (!chaseTweener.transform || !chaseTweener.targetTransform) // if the game object or transform is null, remove tweener
                    {
                        transformChaseTweeners.RemoveAt(index);
                        continue;
                    }

                    if (Time.time < chaseTweener.startTime)
                    {
                        continue;
                    }

                    // The direction is recomputed every frame from live positions, so a moving
                    // target is followed.
                    Vector3 direction = chaseTweener.targetTransform.position - chaseTweener.transform.position;
                    float distance = direction.magnitude;
                    Vector3 normalizedDir = direction.normalized;

                    float clampedVelocity = Mathf.Min(chaseTweener.maxVelocity, chaseTweener.velocity + chaseTweener.accelerationVelocity * Time.deltaTime);
                    float moveStep = clampedVelocity * Time.deltaTime;


                    if (chaseTweener.Rotate)
                    {
                        // AlignToTargetTransform copies the target's rotation. Otherwise the object faces
                        // along the move direction.
                        Quaternion toRot = chaseTweener.tweenRotationMode == TweenTransformRotationMode.AlignToTargetTransform ? chaseTweener.targetTransform.rotation : Quaternion.LookRotation(normalizedDir);

                        float clampedAngularVelocity = Mathf.Min(chaseTweener.maxAngularSpeed, chaseTweener.angularSpeed + chaseTweener.accelerationAngular * Time.deltaTime);
                        PEUtils.RotateTo(chaseTweener.transform, toRot, clampedAngularVelocity);
                        // Rotation is applied before the arrival test, so the frame that finishes
                        // the chase also turns.
                        chaseTweener.angularSpeed = clampedAngularVelocity;
                    }

                    // Arrival snaps onto the target's position itself, not to a point
                    // StoppingDistance away, and leaves rotation where the last turn put it.
                    if ((distance - moveStep) < chaseTweener.stoppingDistance)
                    {
                        chaseTweener.transform.position = chaseTweener.targetTransform.position;
                        chaseTweener.onComplete?.Invoke();
                        transformChaseTweeners.RemoveAt(index);
                        continue; //< IMPORTANT, must continue
                    }
                    else
                    {
                        chaseTweener.transform.position += normalizedDir * moveStep;
                        // The grown speed is stored only on a moving frame; on the finishing frame
                        // it is discarded along with the entry.
                        chaseTweener.velocity = clampedVelocity;
                        transformChaseTweeners[index] = chaseTweener;
                    }
                }
            }
        }



        /// <summary>
        /// Crossfade timed from startTime. In the first half the volume falls linearly from 1 to 0.
        /// In the second half the new clip plays while the volume rises from 0 to the target.
        /// Example with totalTime 2 and volume 0.8: at 0.5 s the volume is 1 - 0.5/1 = 0.5, and at
        /// 1 s the new clip starts at volume 0. At 1.5 s the volume is (0.5/1) * 0.8 = 0.4. On the
        /// first frame past 2 s it is set to 0.8 and the entry removed.
        /// </summary>
        void HandleAudioSourceClipTweener()
        {
            if (audioSourceClipTweeners.Count > 0)
            {
                for (int index = audioSourceClipTweeners.Count - 1; index >= 0; index--)
                {
                    var tweener = audioSourceClipTweeners[index];
                    var audioSource = tweener.audioSource;
                    if (!audioSource) // if the audioSource is null, remove tweener
                    {
                        audioSourceClipTweeners.RemoveAt(index);
                        continue;
                    }

                    var timeSpan = Time.time - tweener.startTime;
                    var halfTime = tweener.totalTime * 0.5f;

                    if (timeSpan >= halfTime && timeSpan <= tweener.totalTime)
                    {
                        // The clip comparison makes the swap happen once, on the first frame of
                        // the second half; later frames only adjust the volume.
                        if (audioSource.clip != tweener.newClip)
                        {
                            audioSource.clip = tweener.newClip;
                            audioSource.Play();
                        }

                        float currentVolume = ((timeSpan - halfTime) / halfTime) * tweener.volume;
                        audioSource.volume = currentVolume;
                    }
                    else if (timeSpan < halfTime)
                    {
                        // The fade-out always starts from full volume 1, not from the source's
                        // current volume.
                        float currentVolume = 1 - (timeSpan / halfTime);
                        audioSource.volume = currentVolume;
                    }
                    else if (timeSpan > tweener.totalTime)
                    {
                        audioSource.volume = tweener.volume;
                        audioSourceClipTweeners.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the clips one after another, with a gap of timeSpan seconds after each clip stops.
        /// A clip mismatch means the current clip still has to be started. While the source plays,
        /// stopTime follows the clock. Once the source is silent and the gap has passed, the next
        /// clip starts, wrapping to 0 when loop is set; otherwise the tweener ends after the last
        /// clip. Example: with timeSpan 0.5 and a clip last heard at 3.0 s, the next clip starts on
        /// the first frame at or after 3.5 s.
        /// </summary>
        void HandleAudioSourcePlayClipInSeqTweener()
        {
            if (audioSourceSeqClipTweeners.Count > 0)
            {
                for (int index = audioSourceSeqClipTweeners.Count - 1; index >= 0; index--)
                {
                    var tweener = audioSourceSeqClipTweeners[index];
                    var audioSource = tweener.audioSource;
                    if (!audioSource)
                    {
                        audioSourceSeqClipTweeners.RemoveAt(index);
                        continue;
                    }

                    var currentIndex = tweener.currentIndex;
                    var clips = tweener.clips;
                    var clip = clips[currentIndex];
                    var timeSpan = tweener.timeSpan;

                    if (audioSource.clip != clip)
                    {
                        audioSource.clip = clip;
                        audioSource.loop = false; //< IMPORTANT, we need to explicitly set loop=false. 
                        audioSource.Play();
                    }
                    else if (audioSource.isPlaying)
                    {
                        // Notes the last frame the clip is heard; the gap is counted from there.
                        tweener.stopTime = Time.time;
                        audioSourceSeqClipTweeners[index] = tweener;
                    }
                    else
                    {
                        // Advances timeSpan after the source stopped (a finished clip stops and
                        // rewinds, and a source stopped by something else moves on too).
                        if (Time.time >= tweener.stopTime + timeSpan)
                        {
                            // Removal leaves the source stopped on the last clip, and no callback
                            // is raised.
                            if (tweener.loop == false && (currentIndex >= clips.Length - 1))
                            {
                                audioSourceSeqClipTweeners.RemoveAt(index);
                                continue;
                            }

                            // Wrapping to 0 only matters when loop is set, since a non-looping
                            // sequence at its last index was removed above.
                            currentIndex = (currentIndex + 1) % clips.Length;
                            tweener.currentIndex = currentIndex;
                            audioSource.clip = clips[currentIndex];
                            audioSource.Play();

                            audioSourceSeqClipTweeners[index] = tweener;
                        }
                    }
                }
            }
        }


    }
}
