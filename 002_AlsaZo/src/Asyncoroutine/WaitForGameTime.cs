using UnityEngine;

namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Awaitable that resumes on the frame loop once this much scaled game time has passed since it was awaited.
    /// </summary>
    public class WaitForGameTime : CustomYieldInstruction
    {
        readonly float m_Seconds;
        float m_WaitUntil = -1;

        public WaitForGameTime(float seconds)
        {
            m_Seconds = seconds;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.time + m_Seconds;
                bool wait = Time.time < m_WaitUntil;
                if (!wait) m_WaitUntil = -1;
                return wait;
            }
        }

        public AwaiterCoroutine<WaitForGameTime> GetAwaiter()
        {
            return new AwaiterCoroutine<WaitForGameTime>(this);
        }
    }
}
