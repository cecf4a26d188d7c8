using System.Threading;
using System.Threading.Tasks;
using AlsaZo.Asyncoroutine;
using UnityEngine;

namespace AlsaZo.Audio
{
    public static class AudioUtility
    {
        /// <summary>
        /// Plays the clip non-positionally on its own source after the delay (real time, as audio ignores the
        /// time scale). The task ends when the clip has played through; on cancellation the clip is stopped and
        /// the task ends without throwing. A null clip plays nothing.
        /// </summary>
        public static async Task Play2DSound(AudioClip clip, float delay = 0, CancellationToken token = default)
        {
            if (clip == null)
                return;
            var go = new GameObject("2D Sound " + clip.name);
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 0f;
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start < delay && !token.IsCancellationRequested)
                await new WaitForNextFrame();
            if (!token.IsCancellationRequested)
                source.Play();
            while (source.isPlaying && !token.IsCancellationRequested)
                await new WaitForNextFrame();
            source.Stop();
            PEUtils.Destroy(go);
        }
    }
}
