/*
 * Extension methods that animate and toggle uGUI elements frame by frame, using awaitable waits
 * from AlsaZo.Asyncoroutine. BlinkLinear ping-pongs an Image's color until it is cancelled or the
 * Image is destroyed. FadeOut and FadeIn lerp a CanvasGroup's alpha to 0 or 1, optionally after a
 * delay and in real or game time. SetButtonEnable switches a Button and its Graphics on or off.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using AlsaZo.Asyncoroutine;

namespace AlsaZo.UI
{
    public static class uGUIExtension
    {
        /// <summary>
        /// Reused by every SetButtonEnable call to collect Graphics and shared by all callers.
        /// </summary>
        static List<Graphic> m_Graphics = new List<Graphic>();

        /// <summary>
        /// Repeats a from-to leg lasting timeFromTo seconds and a to-from leg lasting timeToFrom
        /// seconds. It checks the token and the Image every frame, using Unity's destroyed-object
        /// bool conversion. Being async void, it gives the caller nothing to await; the token is
        /// the only way to stop it.
        /// </summary>
        public static async void BlinkLinear(this Image image, Color _fromColor, Color _toColor, float timeFromTo, float timeToFrom, Color? endColor, CancellationToken cancellation, Action<Image> OnComplete)
        {
            while (!cancellation.IsCancellationRequested && image)
            {
                var startTime = Time.time;
                var startColor = _fromColor;
                var targetColor = _toColor;

                while (!cancellation.IsCancellationRequested && image && Time.time - startTime <= timeFromTo)
                {
                    // Elapsed game time divided by leg length. For example, 0.25 s into a 0.5 s
                    // leg gives rate 0.5, halfway between the two colors.
                    var rate = (Time.time - startTime) / timeFromTo;
                    var lerpingColor = Color.Lerp(startColor, targetColor, rate);

                    image.color = lerpingColor;

                    await new WaitForNextFrame();
                }

                // Snaps to the exact target, since the last frame's rate is usually below 1.
                if (image) image.color = targetColor;

                if (!cancellation.IsCancellationRequested && image)
                {
                    var backStartTime = Time.time;
                    var backStartColor = _toColor;
                    var backTargetColor = _fromColor;

                    while (!cancellation.IsCancellationRequested && image && Time.time - backStartTime <= timeToFrom)
                    {
                        var backRate = (Time.time - backStartTime) / timeToFrom;
                        var backLerpingColor = Color.Lerp(backStartColor, backTargetColor, backRate);

                        image.color = backLerpingColor;

                        await new WaitForNextFrame();
                    }

                    if (image) image.color = backTargetColor;
                }
            }

            // The outer loop ends only on cancellation or destruction. After destruction, neither
            // endColor nor OnComplete is applied.
            if (endColor != null && image != null) image.color = endColor.Value;

            if (image != null) OnComplete?.Invoke(image);
        }


        public static void SetButtonEnable(this Button button, bool enable, bool setChildrenGraphic = true)
        {
            button.enabled = enable;

            if (button.targetGraphic)
            {
                button.targetGraphic.enabled = enable;
            }


            if (setChildrenGraphic)
            {
                // includeInactive is true, so Graphics on inactive children and on the button's
                // own GameObject are switched as well.
                button.transform.GetComponentsInChildren<Graphic>(true, m_Graphics);

                for (int i = 0; i < m_Graphics.Count; i++)
                {
                    var graphic = m_Graphics[i];

                    if (graphic != null)
                    {
                        graphic.enabled = enable;
                    }
                }
            }
        }


        #region FadeOut

        /// <summary>
        /// Interaction is turned off before the delay, so the group stops taking input at once. The
        /// fade is timed from after the delay. Cancelling leaves alpha at its last value and skips
        /// onComplete.
        /// </summary>
        public static async Task FadeOut(this CanvasGroup canvasGroup, float time, bool disableInteraction = true, bool useRealTime = false, float delay = 0f, bool resetStartAlpha = false, Action<CanvasGroup> onComplete = null, Action<CanvasGroup> onUpdate = null, CancellationToken cancellationToken = default)
        {
            if (disableInteraction)
            {
                canvasGroup.interactable = false;
            }

            if (delay > 0f)
            {
                if (useRealTime)
                {
                    await new WaitForRealTime(delay);
                }
                else
                {
                    await new WaitForGameTime(delay);
                }
            }

            float startTime = useRealTime ? Time.realtimeSinceStartup : Time.time;
            // resetStartAlpha makes the fade start from fully opaque instead of the current alpha.
            float startAlpha = resetStartAlpha ? 1f : canvasGroup.alpha;
            while (!cancellationToken.IsCancellationRequested)
            {
                var curTime = useRealTime ? Time.realtimeSinceStartup : Time.time;

                // A time of zero or less finishes on the first pass, setting alpha to 0 with no
                // fading frames.
                if (curTime - startTime >= time)
                {
                    canvasGroup.alpha = 0f;
                    onComplete?.Invoke(canvasGroup);
                    break;
                }

                // For example, time 2, 0.5 s elapsed and start alpha 0.8 give rate 0.25 and alpha
                // 0.6.
                var rate = (curTime - startTime) / time;
                var value = Mathf.Lerp(startAlpha, 0f, rate);
                canvasGroup.alpha = value;
                onUpdate?.Invoke(canvasGroup);
                await new WaitForNextFrame();
            }
        }

        #endregion

        #region FadeIn

        /// <summary>
        /// Mirrors FadeOut toward alpha 1, but turns interaction on at the start, while the group
        /// may still be transparent.
        /// </summary>
        public static async Task FadeIn(this CanvasGroup canvasGroup, float time, bool enableInteraction = true, bool useRealTime = false, float delay = 0f, bool resetStartAlpha = false, Action<CanvasGroup> onComplete = null, Action<CanvasGroup> onUpdate = null, CancellationToken cancellationToken = default)
        {
            if (enableInteraction)
            {
                canvasGroup.interactable = true;
            }

            if (delay > 0f)
            {
                if (useRealTime)
                {
                    await new WaitForRealTime(delay);
                }
                else
                {
                    await new WaitForGameTime(delay);
                }
            }

            float startTime = useRealTime ? Time.realtimeSinceStartup : Time.time;
            // resetStartAlpha makes the fade start from fully transparent.
            float startAlpha = resetStartAlpha ? 0f : canvasGroup.alpha;
            while (!cancellationToken.IsCancellationRequested)
            {
                var curTime = useRealTime ? Time.realtimeSinceStartup : Time.time;

                if (curTime - startTime >= time)
                {
                    canvasGroup.alpha = 1f;
                    onComplete?.Invoke(canvasGroup);
                    break;
                }

                // For example, start alpha 0, time 4 and 1 s elapsed give alpha 0.25.
                var rate = (curTime - startTime) / time;
                var value = Mathf.Lerp(startAlpha, 1f, rate);
                canvasGroup.alpha = value;
                onUpdate?.Invoke(canvasGroup);
                await new WaitForNextFrame();
            }
        }
        #endregion
    }
}
