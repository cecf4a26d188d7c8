using UnityEngine;

namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Awaitable that resumes on the frame loop once this much unscaled time has passed since it was awaited.
    /// </summary>
    public class WaitForRealTime : WaitForSecondsRealtime
    {
        public WaitForRealTime(float seconds) : base(seconds) { }

        public AwaiterCoroutine<WaitForRealTime> GetAwaiter()
        {
            return new AwaiterCoroutine<WaitForRealTime>(this);
        }
    }
}
