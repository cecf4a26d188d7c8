/*
 * State for driving one Animator float parameter, found by its hash, toward a target value with a
 * damp time.
 */
using UnityEngine;


namespace AlsaZo.Tweening
{
    struct AnimatorSetFloatTweener
    {
        internal Animator animator;
        internal int parameterHash;
        internal float targetValue;
        internal float startTime;
        internal float dampTime;
        internal float completeTweenTime;
    }
}
