/*
 * State for playing an array of clips in sequence on one AudioSource, with a time span, stop time,
 * looping and the current index.
 */
using UnityEngine;


namespace AlsaZo.Tweening
{
    struct AudioClipSeqTweener
    {
        internal AudioSource audioSource;
        internal AudioClip[] clips;
        internal float timeSpan;
        internal float stopTime;
        internal bool loop;
        internal int currentIndex;
    }
}
