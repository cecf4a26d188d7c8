namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Awaitable that resumes on the frame loop's next frame.
    /// </summary>
    public struct WaitForNextFrame
    {
        public AwaiterCoroutine<WaitForNextFrame> GetAwaiter()
        {
            return new AwaiterCoroutine<WaitForNextFrame>(this);
        }
    }
}
