/*
 * Animator state behaviour that, each time its state is entered, writes Value into the integer
 * parameter whose ID is IntParameter.
 */
using UnityEngine;

namespace AlsaZo.Animators
{
    public class SetIntOnStateEnter : StateMachineBehaviour
    {
        [AnimatorParameterField(TargetParameterType.Int)]
        public int IntParameter;
        public int Value;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetInteger(this.IntParameter, this.Value);
        }
    }
}
