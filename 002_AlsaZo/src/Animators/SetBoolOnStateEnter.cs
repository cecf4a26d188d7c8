/*
 * When the animator enters the state this behaviour is attached to, it sets one bool parameter to
 * Value.
 */
using UnityEngine;


namespace AlsaZo.Animators
{
    public class SetBoolOnStateEnter : StateMachineBehaviour
    {
        /// <summary>
        /// Holds the parameter's hashed ID rather than its name, because it is passed to the
        /// SetBool(int, bool) overload.
        /// </summary>
        [AnimatorParameterField(TargetParameterType.Bool)]
        public int BoolParameter;
        public bool Value;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetBool(BoolParameter, Value);
        }
    }
}
