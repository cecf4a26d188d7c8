/*
 * Marks a WaitForMainThread instruction complete once the main thread can be reached: at once if a
 * SynchronizationContext is current, otherwise from a callback posted to the context held by
 * AwaiterCoroutineer.Instance.
 */
using System;
using System.Threading;

namespace AlsaZo.Asyncoroutine
{
    public class AwaiterCoroutineWaitForMainThread : AwaiterCoroutine<WaitForMainThread>
    {
        public AwaiterCoroutineWaitForMainThread()
        {
            this.Instruction = new WaitForMainThread();
        }

        protected override void OnCompleted(Action continuation)
        {
            base.OnCompleted(continuation);

            if (SynchronizationContext.Current != null)
            {
                //就在主线程里，马上调用
                this.IsCompleted = true;
            }
            else
            {
                // IsCompleted becomes true only when that context runs the posted callback, not
                // during this call.
                AwaiterCoroutineer.Instance.SynchronizationContext.Post((state) =>
                {
                    this.IsCompleted = true;
                }, null);
            }
        }
    }
}
