/*
 * Appends points to a LineRenderer and can draw a line that grows frame by frame from one point
 * toward another. The growing line starts slowly and speeds up until it reaches a top speed. Each
 * append method grows positionCount by one and then writes the new last index. The async routine
 * uses the same step once per frame and finishes by appending End itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlsaZo;
using AlsaZo.Asyncoroutine;
using UnityEngine;

namespace AlsaZo 
{
	public static class LineRendererExtension
    {
        /// <summary>
        /// Grows positionCount by one and writes the new last slot, so no existing points are
        /// touched. For example, with a count of 3 the count becomes 4 and the point goes to index
        /// 3.
        /// </summary>
        public static void AddPosition(this LineRenderer lineRenderer, Vector3 position)
        {
            int positionCount = lineRenderer.positionCount;
            lineRenderer.positionCount = positionCount+1;
            lineRenderer.SetPosition(positionCount,position);
        }

        /// <summary>
        /// Grows positionCount once per element so each SetPosition targets the slot just added,
        /// keeping input order. An empty array leaves the renderer unchanged.
        /// </summary>
        public static void AddPositions(this LineRenderer lineRenderer, Vector3[] positions)
        {
            int positionCount = lineRenderer.positionCount;
            for (int i = 0,cnt = positions.Length; i < cnt; i++)
            {
                var position = positions[i];
                positionCount++;
                lineRenderer.positionCount = positionCount;
                lineRenderer.SetPosition(positionCount-1, position);
            }
        }

        /// <summary>
        /// Behaves the same as the array overload, reading from a List instead.
        /// </summary>
        public static void AddPositions(this LineRenderer lineRenderer, List<Vector3> positions)
        {
            int positionCount = lineRenderer.positionCount;
            for (int i = 0,cnt = positions.Count; i < cnt; i++)
            {
                var position = positions[i];
                positionCount++;
                lineRenderer.positionCount = positionCount;
                lineRenderer.SetPosition(positionCount-1, position);
            }
        }

        /// <summary>
        /// Each frame it moves by speed*deltaTime, records the point, then adds acceleration. With
        /// InitialSpeed 2, Acceleration 4, MaxSpeed 3 and deltaTime 0.1, the steps are 0.2, 0.24
        /// and 0.28, and speed goes 2.4, 2.8, then 3.2, which is clamped to 3. Cancellation returns
        /// at the top of a frame without appending End or invoking OnComplete.
        /// </summary>
        public static async  Task SimulateAccelerationEndToEndMovement(this LineRenderer lineRenderer,
            Vector3 From, Vector3 End, float InitialSpeed, float MaxSpeed, float Acceleration,
            float Delay = 0f,
            Action<LineRenderer> onStart = null, 
            Action<LineRenderer> OnComplete = null,
            CancellationToken token = default(CancellationToken))
        {
            lineRenderer.positionCount = 0;
            var toEnd = End - From;
            var direction = toEnd.normalized;
            var totalDistance = toEnd.magnitude;
            var distanceMoved = 0f;
            var speed = InitialSpeed;
            var maxSpeedReached = false;

            var position = From;
            var waitForNextFrame = new WaitForNextFrame();


            // Any old points are dropped and From becomes index 0 before the optional delay, so
            // the line shows its start point while waiting.
            lineRenderer.positionCount = 1;
            lineRenderer.SetPosition(0, position);
            int positionCount = 1;
            
            if (Delay > 0)
            {
                await new WaitForGameTime(Delay);
            }

            onStart?.Invoke(lineRenderer);

            while (true)
            {
                if (token.IsCancellationRequested)
                    return;
                // The step uses the speed left by the previous frame, so the first step always
                // travels at InitialSpeed.
                float deltaDistance = speed * Time.deltaTime;
                distanceMoved += deltaDistance;
                // The step that would reach or pass End is not drawn; End is appended after the
                // loop, so the line finishes exactly on it. When From equals End, the total
                // distance is 0 and the loop breaks on its first pass.
                if (distanceMoved >= totalDistance)
                    break;
                position += (direction * deltaDistance);
                positionCount++;
                lineRenderer.positionCount = positionCount;
                lineRenderer.SetPosition(positionCount-1, position);
                if (!maxSpeedReached)
                {
                    speed += Acceleration * Time.deltaTime;
                }
                // After the clamp, speed stays fixed at MaxSpeed. An InitialSpeed already at or
                // above MaxSpeed is clamped after the first step.
                if (!maxSpeedReached && speed >= MaxSpeed)
                {
                    speed = MaxSpeed;
                    maxSpeedReached = true;
                }
                // A single WaitForNextFrame instance is awaited again on every frame.
                await waitForNextFrame;
            }
            positionCount++;
            lineRenderer.positionCount = positionCount;
            lineRenderer.SetPosition(positionCount-1, End);
            OnComplete?.Invoke(lineRenderer);
        }
	}
}
