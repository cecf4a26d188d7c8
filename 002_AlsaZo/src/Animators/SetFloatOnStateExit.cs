/*
 * When the animator leaves the state this behaviour is attached to, it writes Value into the float
 * parameter whose ID is stored in FloatParameter.
 */
using UnityEngine;

namespace AlsaZo.Animators
{
    public class SetFloatOnStateExit : StateMachineBehaviour {
        [AnimatorParameterField(TargetParameterType.Float)]
        public int FloatParameter;
        public float Value;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            animator.SetFloat(FloatParameter, Value);
        }
    }
}
