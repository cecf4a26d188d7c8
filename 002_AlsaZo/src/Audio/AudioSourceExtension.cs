/*
 * Adds AudioSource helpers that either start playback on a condition, or play the clip and return
 * a Task that completes after the clip's length.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace AlsaZo.Audio
{
    public static class AudioSourceExtension
    {
        /// <summary>
        /// Loop only ever sets loop to true and never clears it. With OnlyIfNotPlaying true, a
        /// source that is already playing keeps its current loop setting.
        /// </summary>
        public static void AdvancedPlay(this AudioSource audioSource, bool OnlyIfNotPlaying = true,
            bool Loop = false)
        {
            if (OnlyIfNotPlaying)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                    if (Loop)
                        audioSource.loop = true;
                }
            }
            else
            {
                audioSource.Play();
                if (Loop)
                    audioSource.loop = true;
            }
        }


        /// <summary>
        /// Completes at once without playing if there is no clip or the source is already playing.
        /// </summary>
        public static async Task PlayAudioSourceAndWait(this AudioSource audioSource)
        {
            var clip = audioSource.clip;
            if (clip)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                    var clipLength = clip.length;
                    // The wait is measured in wall-clock milliseconds and truncated; a 2.5 s clip
                    // waits 2500 ms.
                    await Task.Delay((int)(clipLength * 1000));
                }
            }
        }


        public static async Task PlayAudioSourceAndWait(this AudioSource audioSource, float delay)
        {
            var clip = audioSource.clip;
            if (clip)
            {
                if (!audioSource.isPlaying)
                {
                    audioSource.PlayDelayed(delay);
                    var clipLength = clip.length;
                    // The wait covers the start delay plus the clip length; a 0.5 s delay and a 2
                    // s clip give 2500 ms.
                    await Task.Delay((int)((delay + clipLength) * 1000));
                }
            }
        }
    }
}
