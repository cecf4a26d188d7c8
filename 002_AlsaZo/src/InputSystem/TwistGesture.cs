/*
 * Detects a two-finger twist from the first two pointers of the PETouch singleton and reports it
 * as an angular speed in degrees per second. Each Tick clears the speed and stored midpoint when
 * it cannot track a twist. The first usable frame only records the midpoint. Later frames average
 * both pointers' angle changes about it, raise OnRotate and mark the gesture as performing until
 * the next Tick.
 */
using System;
using UnityEngine;

namespace AlsaZo.InputSystem
{
    class TwistGesture :PETouchGesture , I_TwistGesture
    {

        /// <summary>
        /// True only during a Tick that computed a speed.
        /// </summary>
        bool m_IsActing = false;
        float m_RotateAngularSpeed = 0f;
        Vector2 prevCenter = Vector2.zero;

        public TwistGesture()
        {

        }

        public override void Tick()
        {
            m_IsActing = false;
            PETouch pETouch = PETouch.Instance;
            int pointCount = pETouch.GetPointerCount();
            if (pointCount < 2)
            {
                m_RotateAngularSpeed = 0;
                prevCenter = Vector2.zero;
                return;
            }

            if (!pETouch.GetPointer(0, out PointerInfo pointer1) || !pETouch.GetPointer(1, out PointerInfo pointer2))
            {
                m_RotateAngularSpeed = 0;
                prevCenter = Vector2.zero;
                return;
            }

            // Only when both pointers are at or below 1.0 does the pair count as still; one moving
            // finger is enough to continue.
            if (pointer1.pointerSpeed <= 1.0f && pointer2.pointerSpeed <= 1.0f)
            {
                m_RotateAngularSpeed = 0;
                prevCenter = Vector2.zero;
                return;
            }

            if (pointer1.isEnd || pointer2.isEnd)
            {
                m_RotateAngularSpeed = 0;
                prevCenter = Vector2.zero;
                return;
            }

            // Vector2.zero means no stored midpoint, so this frame only seeds the baseline and
            // reports zero speed.
            if (prevCenter == Vector2.zero)
            {
                prevCenter = (pointer1.pointerPosition + pointer2.pointerPosition) * 0.5f;
                m_RotateAngularSpeed = 0;
                return;
            }

            Vector2 nowCenter = (pointer1.pointerPosition + pointer2.pointerPosition) * 0.5f;
            float radians1 = GetDeltaRadians(pointer1, nowCenter, prevCenter);
            float radians2 = GetDeltaRadians(pointer2, nowCenter, prevCenter);

            // Dividing by frame time turns the per-frame change into degrees per second.
            float angleSpeed1 = Mathf.Rad2Deg * radians1 / Time.deltaTime;
            float angleSpeed2 = Mathf.Rad2Deg * radians2 / Time.deltaTime;

            m_RotateAngularSpeed = (angleSpeed1 + angleSpeed2) * 0.5f;

            prevCenter = nowCenter;
            m_IsActing = true;
            OnRotate?.Invoke(m_RotateAngularSpeed);
        }

        float GetDeltaRadians(PointerInfo pointer, Vector2 center, Vector2 previousCenter)
        {
            //Vector were in translated world !
            float radians = 0;
            // Each position is measured against its own frame's midpoint, so moving both fingers
            // together does not count as rotation.
            float prevAngle = Mathf.Atan2( pointer.pointerPrevPosition.x - previousCenter.x, pointer.pointerPrevPosition.y - previousCenter.y);
            float nowAngle = Mathf.Atan2(pointer.pointerPosition.x - center.x, pointer.pointerPosition.y - center.y);
            // The difference is wrapped into (-π, π], so a 350° jump becomes -10°.
            radians = Mathf.Repeat(prevAngle - nowAngle, Mathf.PI * 2);

            if (radians > Mathf.PI)
            {
                radians -= Mathf.PI * 2;
            }


            return radians;
        }

        public override bool IsPerforming
        {
            get {
                return m_IsActing ;
            }
        }

        /// <summary>
        /// Returns the speed, not an angle, and it is zero after any reset.
        /// </summary>
        public float RotateAngle => m_RotateAngularSpeed;

        public event Action<float> OnRotate;
    }
}
