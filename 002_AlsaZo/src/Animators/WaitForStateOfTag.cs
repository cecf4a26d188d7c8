/*
 * A custom yield instruction that keeps a coroutine suspended until one Animator layer reaches a
 * state whose tag hash matches a target. The constructors and the chainable Set overloads store
 * the animator, layer, target tag hash and transition mode. Unity then polls keepWaiting. In
 * strict mode the wait ends only once the layer has finished any transition and its current state
 * carries the tag. Otherwise a transition that is heading into a tagged state also ends the wait.
 */
using UnityEngine;

namespace AlsaZo.Animators
{
    public class WaitForStateOfTag : CustomYieldInstruction
    {
        public bool TransitionPass = false;
        /// <summary>
        /// Compared against AnimatorStateInfo.tagHash; the string overloads fill it through
        /// Animator.StringToHash.
        /// </summary>
        public int FullTagNameHash;
        public Animator Animator;
        public int Layer = 0;

        /// <summary>
        /// Leaves Animator null, so Animator must be assigned before the instruction is yielded,
        /// because keepWaiting reads it.
        /// </summary>
        public WaitForStateOfTag() { }

        public WaitForStateOfTag(Animator animator, int Layer = 0)
        {
            this.Animator = animator;
            this.Layer = Layer;
        }
        /// <summary>
        /// 等待进入某一个状态
        /// </summary>
        /// <param name="TransitionFullyPass">是否完全过渡，false：如果正在过渡则直接退出</param>
        public WaitForStateOfTag(Animator animator, string FullTagName, bool TransitionFullyPass, int Layer = 0)
        {
            this.TransitionPass = TransitionFullyPass;
            this.Animator = animator;
            this.Layer = Layer;
            this.FullTagNameHash = Animator.StringToHash(FullTagName);
        }

        /// <summary>
        /// 等待进入某一个状态
        /// </summary>
        /// <param name="TransitionFullyPass">是否完全过渡，false：如果正在过渡则直接退出</param>
        public WaitForStateOfTag(Animator animator, int FullTagNameHash, bool TransitionFullyPass, int Layer = 0)
        {
            this.TransitionPass = TransitionFullyPass;
            this.Animator = animator;
            this.Layer = Layer;
            this.FullTagNameHash = FullTagNameHash;
        }

        /// <summary>
        /// Returns this so one instance can be reconfigured and yielded again. It leaves Animator
        /// unchanged.
        /// </summary>
        public WaitForStateOfTag Set(string FullTagName, bool TransitionFullyPass, int Layer = 0)
        {
            this.TransitionPass = TransitionFullyPass;
            this.FullTagNameHash = Animator.StringToHash(FullTagName);
            this.Layer = Layer;
            return this;
        }

        public WaitForStateOfTag Set(int FullTagNameHash, bool TransitionFullyPass, int Layer = 0)
        {
            this.TransitionPass = TransitionFullyPass;
            this.FullTagNameHash = FullTagNameHash;
            this.Layer = Layer;
            return this;
        }


        public override bool keepWaiting
        {
            get
            {
                if (TransitionPass)
                {
                    // In strict mode a matching target is ignored while blending, so the coroutine
                    // resumes only after the transition completes.
                    if (!Animator.IsInTransition(Layer))
                    {
                        var curTag = Animator.GetCurrentAnimatorStateInfo(Layer);
                        if (curTag.tagHash == FullTagNameHash)
                        {
                            return false;
                        }
                    }
                }
                else if ((Animator.IsInTransition(Layer) && Animator.GetNextAnimatorStateInfo(Layer).tagHash == FullTagNameHash) ||
                        (!Animator.IsInTransition(Layer) && Animator.GetCurrentAnimatorStateInfo(Layer).tagHash == FullTagNameHash))
                {
                    // In non-strict mode the next state is checked during a transition. For
                    // example, while blending Idle→Attack with the target tag Attack, the wait
                    // ends at once.
                    return false;
                }
                // There is no timeout, so a tag that is never reached keeps the coroutine
                // suspended.
                return true;
            }
        }
    }

}
