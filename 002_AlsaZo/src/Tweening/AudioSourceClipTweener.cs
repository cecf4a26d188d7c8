/*
 * State for switching an AudioSource to a new clip at a given volume over a total time.
 */
using UnityEngine;


namespace AlsaZo.Tweening
{
    struct AudioSourceClipTweener
    {
        internal AudioSource audioSource;
        internal AudioClip newClip;
        internal float volume;
        internal float totalTime;
        internal float startTime;
    }
}
