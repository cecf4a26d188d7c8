/*
 * Starts an Animator transition and reports when it has finished. Init stores the Animator, and
 * Invoke must come after it; otherwise Invoke logs an error and returns without raising the event.
 * Invoke fires the transition through _Invoke using one of three methods: trigger, crossfade or
 * play. It then re-checks the chosen completion condition on one layer, awaiting between checks
 * until it matches, and finally raises OnTransitionComplete with this instance. The serialized
 * hash fields are tagged with attributes that all point at the controller reference named by
 * kAnimatorControllerRef.
 */
using System.Threading.Tasks;
using UnityEngine;
using System;

namespace AlsaZo
{
    [Serializable]
    public class AnimatorTransitionTrigger
    {
        public enum TransitionTriggerMethod
        {
            SetTrigger = 1 << 0,
            Crossfade = 1 << 1,
            Play = 1 << 2,
        }

        public enum CompleteCondition
        {
            ByState,
            ByTag,
            ByTransition,
        }

        /// <summary>
        /// Shared path given to each Animator*Field attribute in this class, so all of them point
        /// at the same member name.
        /// </summary>
        private const string kAnimatorControllerRef = "m_AnimatorController";

        public string Name;

        /// <summary>
        /// Chooses the branch _Invoke takes: SetTrigger uses m_TriggerHash, while Crossfade and
        /// Play use m_StateHash and m_StateLayer.
        /// </summary>
        [SerializeField] private TransitionTriggerMethod m_TransitionMethod = TransitionTriggerMethod.SetTrigger;
        /// <summary>
        /// Selects which completion field Invoke compares against; m_CompletionTargetStateLayer is
        /// the layer queried in all three conditions.
        /// </summary>
        [SerializeField] private CompleteCondition m_CompleteCondition = CompleteCondition.ByState;

        /// <summary>
        /// Compared with fullPathHash in the ByState case, so it must be a full-path hash, not a
        /// short-name hash.
        /// </summary>
        [SerializeField, AnimatorStateField(animatorPath = kAnimatorControllerRef)]
        private int m_CompletionTargetStateHash = 0;

        [SerializeField, MinValue(0)]
        private int m_CompletionTargetStateLayer = 0;

        /// <summary>
        /// Used only by ByTag, where it is compared with the tagHash of the layer's state info.
        /// </summary>
        [SerializeField, AnimatorTagField(animatorPath = kAnimatorControllerRef)]
        private int m_CompletionTargetTagHash = 0;

        /// <summary>
        /// Used only by ByTransition, where it is compared with the transition's userNameHash while
        /// the layer is in a transition.
        /// </summary>
        [SerializeField, AnimatorTransitionField(animatorPath = kAnimatorControllerRef)]
        private int m_CompletionTransitionUserNameHash = 0;

        /// <summary>
        /// Not serialized and set only by Init, so it stays null until Init runs.
        /// </summary>
        private Animator m_animator;

        [AnimatorParameterField(TargetParameterType.Trigger, animatorPath = kAnimatorControllerRef),
         SerializeField]
        private int m_TriggerHash = 0;


        [AnimatorStateField(animatorPath = kAnimatorControllerRef),
         SerializeField]
        private int m_StateHash = 0;

        [SerializeField, MinValue(0)]
        private int m_StateLayer = 0;

        /// <summary>
        /// Read only by the Crossfade method; Range keeps the inspector value between 0 and 1.
        /// </summary>
        [SerializeField, Range(0, 1)]
        private float m_CrossFadeDuration = 0.05f;

        public string Remark;

        /// <summary>
        /// Raised once for each Invoke call that reaches completion, with the trigger itself as the
        /// argument.
        /// </summary>
        public event Action<AnimatorTransitionTrigger> OnTransitionComplete;

        public TransitionTriggerMethod TransitionMethod
        {
            get { return m_TransitionMethod; }
            set { m_TransitionMethod = value; }
        }

        public CompleteCondition completeCondition
        {
            get { return m_CompleteCondition; }
            set { m_CompleteCondition = value; }
        }

        public int CompletionTargetStateLayer
        {
            get { return m_CompletionTargetStateLayer; }
            set { m_CompletionTargetStateLayer = value; }
        }

        public int CompletionTargetStateHash
        {
            get { return m_CompletionTargetStateHash; }
            set { m_CompletionTargetStateHash = value; }
        }

        public int CompletionTargetTagHash
        {
            get { return m_CompletionTargetTagHash; }
            set { m_CompletionTargetTagHash = value; }
        }

        public int CompletionTransitionUserNameHash
        {
            get { return m_CompletionTransitionUserNameHash; }
            set { m_CompletionTransitionUserNameHash = value; }
        }

        /// <summary>
        /// Read-only here; Init is the only place that assigns it.
        /// </summary>
        public Animator animator
        {
            get { return m_animator; }
        }

        public int TriggerHash
        {
            get { return m_TriggerHash; }
            set { m_TriggerHash = value; }
        }

        public int StateHash
        {
            get { return m_StateHash; }
            set { m_StateHash = value; }
        }

        public int StateLayer
        {
            get { return m_StateLayer; }
            set { m_StateLayer = value; }
        }

        public float CrossFadeDuration
        {
            get { return m_CrossFadeDuration; }
            set { m_CrossFadeDuration = value; }
        }

        /// <summary>
        /// Stores the animator that both Invoke and _Invoke use; it must be called before Invoke.
        /// </summary>
        public virtual void Init(Animator animator)
        {
            m_animator = animator;
        }

        /// <summary>
        /// Has no null check of its own and relies on Invoke's guard; each branch compares for
        /// equality with one enum value.
        /// </summary>
        private void _Invoke()
        {
            Animator anim = m_animator;

            //transition triggers according to [m_TransitionMethod]
            if (TransitionMethod == TransitionTriggerMethod.SetTrigger)
            {
                anim.SetTrigger(m_TriggerHash);
            }

            if (TransitionMethod == TransitionTriggerMethod.Crossfade)
            {
                anim.CrossFadeToState(m_StateHash, m_CrossFadeDuration, m_StateLayer);
            }

            if (TransitionMethod == TransitionTriggerMethod.Play)
            {
                anim.Play(m_StateHash, m_StateLayer);
            }
        }

        public virtual async Task Invoke()
        {
            if (m_animator == null)
            {
                Debug.LogErrorFormat("Animator transition trigger: {0} is not initialized with animator yet !", this.Name);
                return;
            }

            _Invoke();

            // The same awaitable object is reused on every pass of the loop below.
            var nextFrame = new Asyncoroutine.WaitForNextFrame();

            Animator animator = m_animator;

            //check complete condition
            bool complete = false;

            // Example: with ByState on layer 0, the loop ends on the first pass where the
            // current-or-next state's fullPathHash equals the target; until then each pass awaits
            // nextFrame and checks again.
            while (!complete)
            {
                switch (completeCondition)
                {
                    case CompleteCondition.ByState:
                        {
                            var state = animator.GetCurrentOrNextAnimatorStateInfo(m_CompletionTargetStateLayer);
                            if (state.fullPathHash == m_CompletionTargetStateHash)
                            {
                                complete = true;
                            }
                        }

                        break;
                    case CompleteCondition.ByTag:
                        {
                            var state = animator.GetCurrentOrNextAnimatorStateInfo(m_CompletionTargetStateLayer);
                            if (state.tagHash == m_CompletionTargetTagHash)
                            {
                                complete = true;
                            }
                        }
                        break;
                    case CompleteCondition.ByTransition:
                        {
                            // Transition info is read only while the layer is in a transition;
                            // outside one, this pass just waits.
                            bool inTransition = animator.IsInTransition(m_CompletionTargetStateLayer);
                            if (inTransition)
                            {
                                var transitionInfo = animator.GetAnimatorTransitionInfo(m_CompletionTargetStateLayer);
                                if (transitionInfo.userNameHash == m_CompletionTransitionUserNameHash)
                                {
                                    complete = true;
                                }
                            }
                        }
                        break;
                }
                // Breaks before awaiting, so a condition already met right after _Invoke finishes
                // without any wait.
                if (complete)
                {
                    break;
                }

                await nextFrame;
            }

            // Null-conditional, so completion passes silently when nobody has subscribed.
            OnTransitionComplete?.Invoke(this);
        }
    }
}
