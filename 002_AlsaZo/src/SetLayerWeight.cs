/*
 * Animator state behaviour that sets a layer's weight when its state is entered and when it is
 * exited, either at once or by tweening from the current weight. Every enter and exit override,
 * with or without the playable controller, picks the layer index the same way and calls SetWeight.
 * One TweenFloat per behaviour instance is reused, so each new call replaces the callbacks of any
 * earlier tween before starting again.
 */
using UnityEngine;
using AlsaZo.Tweening;
using UnityEngine.Animations;

namespace AlsaZo {
    public class SetLayerWeight : StateMachineBehaviour {
        [Tooltip("If true, TargetLayerIndex is ignore, use the layer index of the animator.")]
        public bool useCurrentLayerIndex = true;
        [Tooltip("The TargetLayerIndex to be set.")]
        public int TargetLayerIndex = 0;
        [Tooltip("Weight to be set at enter")]
        public float WeightAtEnter = 1;
        [Tooltip("Weight to be set at exit")]
        public float WeightAtExit = 0;
        [Tooltip("If true, tweening set layer weight")]
        public bool Tweening = false;
        [Tooltip("If tweening == true, the tween time to be used.")]
        public float TweenTime = 0.5f;
        /// <summary>
        /// Shared by every SetWeight call; its initial 0 is overwritten with the animator's current
        /// weight before each tween.
        /// </summary>
        TweenFloat tweenFloat = new TweenFloat(0);

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // layerIndex is the layer running this state; TargetLayerIndex is used only when
            // useCurrentLayerIndex is false.
            SetWeight(animator, WeightAtEnter, useCurrentLayerIndex ? layerIndex : TargetLayerIndex);
        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) {
            base.OnStateEnter(animator, stateInfo, layerIndex, controller);
            SetWeight(animator, WeightAtEnter, useCurrentLayerIndex ? layerIndex : TargetLayerIndex);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateExit(animator, stateInfo, layerIndex);
            SetWeight(animator, WeightAtExit, useCurrentLayerIndex ? layerIndex : TargetLayerIndex);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) {
            base.OnStateExit(animator, stateInfo, layerIndex, controller);
            SetWeight(animator, WeightAtExit, useCurrentLayerIndex ? layerIndex : TargetLayerIndex);
        }


        void SetWeight(Animator animator, float targetWeight, int layerIndex) {
            if (Tweening) {
                var originWeight = animator.GetLayerWeight(layerIndex);

                // Clearing first keeps handlers from earlier calls, which captured an older
                // animator, layer or target, from firing as well.
                tweenFloat.ClearCallbacks();
                tweenFloat.OnValueUpdated += (value) => {
                    animator.SetLayerWeight(layerIndex, value);
                };
                // Completion writes the exact target, so the layer ends at targetWeight whatever
                // the last update delivered.
                tweenFloat.OnActionComplete += (value) => {
                    animator.SetLayerWeight(layerIndex, targetWeight);
                };

                // Seeding from the current weight starts the tween where the layer already is, for
                // example moving from 0.3 to 1 over TweenTime.
                tweenFloat.Value = originWeight;
                tweenFloat.LerpInTime(targetWeight, TweenTime);
            }
            else {
                animator.SetLayerWeight(layerIndex, targetWeight);
            }
        }

    }
}
