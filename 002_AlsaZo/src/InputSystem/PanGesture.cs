/*
 * Detects a two-finger vertical pan from touch pointer data and turns it into a signed scale
 * value. Each Tick clears the acting flag and runs a chain of checks; any failed check zeroes both
 * the scale and the stored distance and returns. The stored average distance is carried between
 * ticks: the first qualifying tick only records it, and later ticks compare against it. PanScale
 * and IsPerforming report the result of the latest Tick.
 */
using UnityEngine;

namespace AlsaZo.InputSystem
{
    internal class PanGesture : PETouchGesture, I_PanGesture
    {
        /// <summary>
        /// Lowest dot product of the two unit deltas that still counts as moving together; 0.8
        /// allows roughly 37 degrees between the directions.
        /// </summary>
        private const float kPanDot = 0.8f;
        
        private float m_PanScale;
        private bool m_IsActing;

        /// <summary>
        /// Zero means "not seeded", so every reset makes the next qualifying tick a seeding tick
        /// rather than a measuring one.
        /// </summary>
        private float prevDistance = 0;

        public PanGesture()
        {
            
        }
        
        public override void Tick()
        {
            m_IsActing = false;
            var instance = PETouch.Instance;
            var pointerCount = instance.GetPointerCount();
            if (pointerCount < 2)
            {
                m_PanScale = 0;
                prevDistance = 0;
                return;
            }

            if (!instance.GetPointer(0, out var pointer0) || !instance.GetPointer(1, out var pointer1))
            {
                m_PanScale = 0;
                prevDistance = 0;
                return;
            }

            //speed check
            if (pointer0.pointerSpeed <= 1 && pointer1.pointerSpeed <= 1)
            {
                m_PanScale = 0;
                prevDistance = 0;
                return;
            }

            // Mathf.Sign returns 1 for zero, so a pointer with no vertical movement counts as
            // moving upward.
            var signY0 = Mathf.Sign(pointer0.pointerDelta.y);
            var signY1 = Mathf.Sign(pointer1.pointerDelta.y);

            if (signY0 != signY1)
            {
                m_PanScale = 0;
                prevDistance = 0;
                return;
            }

            var dot = Vector2.Dot(pointer0.pointerDeltaNormalized, pointer1.pointerDeltaNormalized);
            if (dot <= kPanDot)
            {
                prevDistance = 0;
                m_PanScale = 0;
                return;
            }

            // A seeding tick stores the average DPI-scaled magnitude and reports no pan, so a
            // gesture needs two qualifying ticks in a row before IsPerforming turns true.
            if (prevDistance == 0)
            {
                prevDistance = (pointer0.pointerMagnitudeByDPI + pointer1.pointerMagnitudeByDPI) / 2;
                m_PanScale = 0;
                return;
            }

            var disMag = (pointer0.pointerMagnitudeByDPI + pointer1.pointerMagnitudeByDPI) / 2;
            // The relative change takes its sign from the first pointer's vertical direction; for
            // example, a previous value of 10 and a current one of 12 give plus or minus 2/12,
            // about 0.167.
            m_PanScale = signY0 * Mathf.Abs(disMag - prevDistance) / disMag;
            prevDistance = Mathf.Abs(disMag);
            m_IsActing = true;


        }

        public float PanScale => m_PanScale;

        public override bool IsPerforming => m_IsActing;
    }
}
