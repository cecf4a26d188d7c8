/*
 * Provides a coroutine yield instruction that suspends until an Animator layer reaches a given
 * state. Unity polls keepWaiting every frame, and each poll reads the animator's live transition
 * and state info for the configured layer. The target is a hash compared against fullPathHash, so
 * a state name passed in must be the full path including the layer name, such as "Base
 * Layer.Jump". One instance can be reused: Set re-targets it and returns itself for yielding.
 */
using UnityEngine;

namespace AlsaZo.Animators
{
    public class WaitForState : CustomYieldInstruction
    {
        /// <summary>
        /// When true, waiting ends only once any transition has finished and the target is the
        /// current state; when false, it ends as soon as a transition toward the target begins.
        /// </summary>
        public bool TransitionPass;
        public int FullStateNameHash;
        public Animator Animator;
        public int Layer;

        public WaitForState()
        {
        }

        /// <summary>
        /// Leaves the target hash at zero, so Set must be called before yielding.
        /// </summary>
        public WaitForState(Animator animator, int Layer = 0)
        {
            this.Animator = animator;
            this.Layer = Layer;
        }

        public WaitForState(Animator animator, string FullStateName, bool TransitionFullyPass, int Layer = 0)
        {
            TransitionPass = TransitionFullyPass;
            this.Animator = animator;
            this.Layer = Layer;
            FullStateNameHash = Animator.StringToHash(FullStateName);
        }

        public WaitForState(Animator animator, int FullStateHash, bool TransitionFullyPass, int Layer = 0)
        {
            TransitionPass = TransitionFullyPass;
            this.Animator = animator;
            this.Layer = Layer;
            FullStateNameHash = FullStateHash;
        }

        /// <summary>
        /// Returns the same instance, so a cached object can be re-targeted inline inside a yield
        /// statement.
        /// </summary>
        public WaitForState Set(string FullStateName, bool TransitionFullyPass, int Layer = 0)
        {
            TransitionPass = TransitionFullyPass;
            FullStateNameHash = Animator.StringToHash(FullStateName);
            this.Layer = Layer;
            return this;
        }

        public WaitForState Set(int FullStateNameHash, bool TransitionFullyPass, int Layer = 0)
        {
            TransitionPass = TransitionFullyPass;
            this.FullStateNameHash = FullStateNameHash;
            this.Layer = Layer;
            return this;
        }

        /// <summary>
        /// With TransitionPass false, a layer mid-transition into the target has a matching
        /// next-state hash, so waiting stops before the blend completes.
        /// </summary>
        public override bool keepWaiting => TransitionPass
            ? Animator.IsInTransition(Layer) ||
              Animator.GetCurrentAnimatorStateInfo(Layer).fullPathHash != FullStateNameHash
            : !(Animator.IsInTransition(Layer) && Animator.GetNextAnimatorStateInfo(Layer).fullPathHash ==
              FullStateNameHash ||
              !Animator.IsInTransition(Layer) &&
              Animator.GetCurrentAnimatorStateInfo(Layer).fullPathHash == FullStateNameHash);
    }
}
