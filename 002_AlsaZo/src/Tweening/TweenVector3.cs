/*
 * Animates a Vector3 over time by registering one per-frame step (lerp, slerp or damp) through the
 * base RegisterCallback. Each starter method stores start, target and timing in shared base fields
 * and sets m_isTweening. The step then rewrites m_Value and raises the update event on each call.
 * When it finishes, it unregisters itself, snaps to the target and raises the complete event.
 * Starting while already at the target raises completion at once and registers nothing.
 */
using System;
using UnityEngine;

namespace AlsaZo.Tweening
{
    [Serializable]
    public sealed class TweenVector3 : TweenValueType<Vector3>
    {
        /// <summary>
        /// Remaining smooth time passed to SmoothDamp, reduced by Time.deltaTime on every damp
        /// step.
        /// </summary>
        private float m_DampSmoothTime;
        /// <summary>
        /// Velocity carried between SmoothDamp calls by ref, reset to zero by DampTo so a new damp
        /// starts from rest.
        /// </summary>
        private Vector3 m_DampVelocity;
        /// <summary>
        /// Null means SmoothDamp runs with no speed cap.
        /// </summary>
        private float? m_MaxDampSpeed = null;

        public TweenVector3(Vector3 value)
            : base(value)
        {

        }

        public void LerpInTime(Vector3 targetValue, float inTotalTime)
        {
            // A zero duration would make m_tweenTotalTime zero, and lerp divides by it to get the
            // fraction.
            if (Mathf.Approximately(inTotalTime, 0))
            {
                throw new ArgumentException($"inTotalTime : should not be zero.", nameof(inTotalTime));
            }

            // Already at the target: completion fires immediately, nothing is registered and
            // m_isTweening is left unchanged.
            if (m_Value.Approximately(targetValue))
            {
                InvokeCompleteEvent();
                return;
            }

            // Example: Time.time 10 and inTotalTime 2 give an end time of 12; the first step after
            // 12 snaps to the target.
            m_tweenStartTime = Time.time;
            m_tweenEndTime = inTotalTime + m_tweenStartTime;

            m_tweenTargetValue = targetValue;
            m_tweenStartValue = m_Value;
            m_tweenTotalTime = inTotalTime;

            RegisterCallback(lerp);

            m_isTweening = true;
        }

        public void LerpAtSpeed(Vector3 targetValue, float speed)
        {
            if (Mathf.Approximately(speed, 0))
            {
                throw new ArgumentException($"inTotalTime : should not be zero.", nameof(speed));
            }

            if (m_Value.Approximately(targetValue))
            {
                InvokeCompleteEvent();
                return;
            }

            m_tweenStartTime = Time.time;

            // Duration comes from distance, e.g. 6 units at speed 3 gives 2 seconds; a negative
            // speed gives an end time already past, so the first step snaps to the target.
            m_tweenTotalTime = Vector3.Distance(m_Value, targetValue) / speed;
            m_tweenEndTime = m_tweenTotalTime + m_tweenStartTime;

            m_tweenTargetValue = targetValue;
            m_tweenStartValue = m_Value;

            RegisterCallback(lerp);

            m_isTweening = true;
        }

        public void Slerp(Vector3 targetValue, float inTotalTime)
        {
            if (Mathf.Approximately(inTotalTime, 0))
            {
                throw new ArgumentException($"inTotalTime : should not be zero.", nameof(inTotalTime));
            }

            if (m_Value.Approximately(targetValue))
            {
                InvokeCompleteEvent();
                return;
            }

            m_tweenStartTime = Time.time;
            m_tweenEndTime = inTotalTime + m_tweenStartTime;

            m_tweenTargetValue = targetValue;
            m_tweenStartValue = m_Value;
            m_tweenTotalTime = inTotalTime;

            RegisterCallback(slerp);

            m_isTweening = true;
        }

        public void DampTo(Vector3 TargetValue, float SmoothTime, float? MaxSpeed = null)
        {
            // A zero smooth time skips damping and jumps straight to the target.
            if (Mathf.Approximately(SmoothTime, 0))
            {
                m_Value = TargetValue;
                InvokeCompleteEvent();
                return;
            }

            if (TargetValue.Approximately(m_Value))
            {
                m_Value = TargetValue;
                InvokeCompleteEvent();
                return;
            }

            // Damping has no start or end time; it stops only when the value approximately reaches
            // the target.
            m_tweenTargetValue = TargetValue;

            m_DampSmoothTime = SmoothTime;
            m_MaxDampSpeed = MaxSpeed;
            m_DampVelocity = Vector3.zero;

            RegisterCallback(damp);

            m_isTweening = true;
        }

        private void lerp()
        {
            // The comparison is strictly greater, so a step exactly at the end time still
            // interpolates and the next one snaps to the exact target.
            if (Time.time > TweenEndTime)
            {
                UnRegisterCurrent();

                m_Value = m_tweenTargetValue;
                m_isTweening = false;
                InvokeCompleteEvent();

                return;
            }

            var deltaTime = Time.time - m_tweenStartTime;
            // frac runs from 0 toward 1; 0.5 seconds into a 2-second tween gives 0.25.
            var frac = deltaTime / m_tweenTotalTime;

            m_Value = Vector3.Lerp(m_tweenStartValue, m_tweenTargetValue, frac);
            InvokeUpdateEvent();
        }

        private void slerp()
        {
            if (Time.time > TweenEndTime)
            {
                UnRegisterCurrent();

                m_Value = m_tweenTargetValue;
                m_isTweening = false;
                InvokeCompleteEvent();

                return;
            }

            var deltaTime = Time.time - m_tweenStartTime;
            var frac = deltaTime / m_tweenTotalTime;

            // Slerp interpolates by angle and length rather than along the straight line used by
            // lerp.
            m_Value = Vector3.Slerp(m_tweenStartValue, m_tweenTargetValue, frac);
            InvokeUpdateEvent();
        }

        private void damp()
        {
            if (m_Value.Approximately(m_tweenTargetValue))
            {
                UnRegisterCurrent();

                m_Value = m_tweenTargetValue;
                m_isTweening = false;
                InvokeCompleteEvent();

                return;
            }

            if (!m_MaxDampSpeed.HasValue)
            {
                m_Value = Vector3.SmoothDamp(m_Value, m_tweenTargetValue, ref m_DampVelocity, m_DampSmoothTime);
                // The smooth time shrinks every frame, e.g. 0.5 with a 0.02 s frame becomes 0.48,
                // so later frames pull harder toward the target.
                m_DampSmoothTime -= Time.deltaTime;
            }
            else
            {
                m_Value = Vector3.SmoothDamp(m_Value, m_tweenTargetValue, ref m_DampVelocity, m_DampSmoothTime, m_MaxDampSpeed.Value);
                m_DampSmoothTime -= Time.deltaTime;
            }

            InvokeUpdateEvent();
            return;
        }

        /// <summary>
        /// Allows a TweenVector3 wherever a Vector3 is expected; a null reference throws on the
        /// Value access.
        /// </summary>
        public static implicit operator Vector3(TweenVector3 tweenValue)
        {
            return tweenValue.Value;
        }
    }
}
