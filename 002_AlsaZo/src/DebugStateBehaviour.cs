using UnityEngine;
using UnityEngine.Animations;

namespace AlsaZo {
    /// <summary>
    /// This script logs when an animation enters and exits a state.
    /// </summary>
    public class DebugStateBehaviour : StateMachineBehaviour {
        /// <summary>
        /// Defaults to true, so adding this behaviour pauses the Editor on every entry into the
        /// state unless unchecked.
        /// </summary>
        [Tooltip("Should break on enter this state?")]
        public bool BreakOnEnter = true;
        [Tooltip("Should break on exit this state?")]
        public bool BreakOnExit = false;
        [Tooltip(" The log to print on state enter.")]
        public string LogOnEnter = string.Empty;
        [Tooltip(" The log to print on state exit.")]
        public string LogOnExit = string.Empty;

        // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            // Nothing is logged while the text is empty; the state hashes are printed only
            // alongside it.
            if (!string.IsNullOrEmpty(LogOnEnter)) {
                Debug.LogFormat("Enter state info - full hash: {0}, short name hash: {1}, tag hash: {2}, normalized time: {3}\r\n Log:{4}", stateInfo.fullPathHash, stateInfo.shortNameHash, stateInfo.tagHash, stateInfo.normalizedTime, LogOnEnter);
            }
            // The pause does not depend on logging, so it happens even with no log text.
            if (BreakOnEnter) {
                Debug.Break();
            }
        }

        // OnStateExit is called before OnStateExit is called on any state inside this state machine
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) {
            if (!string.IsNullOrEmpty(LogOnExit)) {
                Debug.LogFormat("Exit state info - full hash: {0}, short name hash: {1}, tag hash: {2}, normalized time: {3}\r\n Log:{4}", stateInfo.fullPathHash, stateInfo.shortNameHash, stateInfo.tagHash, stateInfo.normalizedTime, LogOnExit);
            }
            if (BreakOnExit) {
                Debug.Break();
            }
        }
    }
}
