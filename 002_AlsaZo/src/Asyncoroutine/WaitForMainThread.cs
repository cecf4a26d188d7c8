namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Awaitable that continues on the main thread: at once when already there.
    /// </summary>
    public class WaitForMainThread
    {
        public AwaiterCoroutineWaitForMainThread GetAwaiter()
        {
            return new AwaiterCoroutineWaitForMainThread();
        }
    }
}
