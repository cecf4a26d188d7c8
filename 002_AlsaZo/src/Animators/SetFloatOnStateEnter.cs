using UnityEngine;

namespace AlsaZo.Animators
{
    /// <summary>
    /// This StateMachineBhaviour sets a float to a specified value when state is entered
    /// </summary>
    public class SetFloatOnStateEnter : StateMachineBehaviour
    {
        /// <summary>
        /// Holds a parameter id for the int overload of Animator.SetFloat, not a parameter name.
        /// </summary>
        [AnimatorParameterField(TargetParameterType.Float)]
        public int FloatParameter;
        public float Value;
        
        // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Applied each time a transition into this state starts.
            animator.SetFloat(FloatParameter, Value);
        }
    }
}
