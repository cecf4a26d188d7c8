// Stand-in for Unity, written for this project: StateMachineBehaviour, the script a controller's state carries;
// the Animator calls both forms of OnStateEnter when a state starts being evaluated and both forms of
// OnStateExit when it stops.
using UnityEngine.Animations;

namespace UnityEngine
{
    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
    }
}

namespace UnityEngine.Animations
{
    /// <summary>The playable of the controller a behaviour runs in; nothing here reads it.</summary>
    public partial struct AnimatorControllerPlayable { }
}
