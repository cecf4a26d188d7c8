using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Awaiter that completes when its instruction has been waited for in a coroutine on the frame loop,
    /// so the continuation always runs on the main thread.
    /// </summary>
    public class AwaiterCoroutine<TInstruction> : INotifyCompletion
    {
        Action m_Continuation;
        bool m_IsCompleted;

        public TInstruction Instruction { get; protected set; }

        /// <summary>
        /// Setting it true runs the continuation registered so far.
        /// </summary>
        public bool IsCompleted
        {
            get { return m_IsCompleted; }
            set
            {
                m_IsCompleted = value;
                if (value && m_Continuation != null)
                {
                    var continuation = m_Continuation;
                    m_Continuation = null;
                    continuation();
                }
            }
        }

        public AwaiterCoroutine() { }

        public AwaiterCoroutine(TInstruction instruction)
        {
            Instruction = instruction;
            AwaiterCoroutineer.Instance.StartCoroutine(WaitForInstruction());
        }

        IEnumerator WaitForInstruction()
        {
            yield return Instruction;
            IsCompleted = true;
        }

        public void GetResult() { }

        void INotifyCompletion.OnCompleted(Action continuation)
        {
            OnCompleted(continuation);
        }

        protected virtual void OnCompleted(Action continuation)
        {
            m_Continuation = continuation;
            if (m_IsCompleted) IsCompleted = true;
        }
    }
}
