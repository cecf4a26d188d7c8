/*
 * Static helpers for Unity physics. They work out a launch velocity for an arc through a chosen
 * apex, predict a body's path step by step with drag, and run ray, sphere, box and capsule casts
 * as batched jobs that can be awaited. Each job wrapper allocates TempJob native arrays, schedules
 * a batch and polls until the handle is done. It then calls Complete, copies hits that have a
 * collider into the caller's list and disposes the arrays. The overloads that take a command array
 * also dispose that array, so they own it. The segmented and all-hit helpers build command arrays
 * or loop over single casts and route through those overloads, while a synchronous group filters
 * the engine's *CastAll results against a transform's hierarchy and FilterHit reduces a set of
 * hits to one with a comparer.
 */
using System;
using System.Threading.Tasks;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using AlsaZo.Asyncoroutine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace AlsaZo
{
    /// <summary>
    /// Holds no state except the two comparer fields; every method works only from its arguments
    /// and engine globals such as Physics.gravity and Time.fixedDeltaTime.
    /// </summary>
    public static class PhysicsUtils
    {
        /// <summary>
        /// Returns a launch velocity whose vertical part rises exactly to the apex and whose
        /// horizontal part covers the offset from Start to End in the combined up and down time.
        /// Example with Gravity -10, Start and End at y 0 and MaxHeight 5: rise 5, up time
        /// sqrt(2*5/10) = 1 s, vertical speed 10, down time 1 s, so the horizontal offset is
        /// divided by 2 s. The two times are returned separately so a caller can time the apex and
        /// the landing.
        /// </summary>
        public static void CalculateParabolicTrajectory(Vector3 Start, Vector3 End, float MaxHeight, out Vector3 Velocity, out float TraversalTimeUp, out float TraversalTimeDown, float? Gravity = null)
        {
            // The apex never sits below either end point. With Start y 0, End y 5 and MaxHeight 2,
            // maxY becomes 5, so with g 10 the up time is 1 s and the down time is 0.
            float maxY = Mathf.Max(MaxHeight, Start.y, End.y);
            float deltaMaxStartHeight = PEMathf.Distance(maxY, Start.y);
            float deltaMaxEndHeight = PEMathf.Distance(maxY, End.y);
            // The sign of gravity is dropped on the next line, so passing 10 or -10 gives the same
            // arc; when no value is passed the scene's Physics.gravity.y is used.
            float gravity = Gravity.HasValue ? Gravity.Value : Physics.gravity.y;
            float g = Mathf.Abs(gravity);
            // The time to fall from rest through height h is sqrt(2h/g); by symmetry it is also
            // the time a launch takes to slow to zero vertical speed at the apex.
            float offsetStartHeight = Mathf.Sqrt(2 * deltaMaxStartHeight / g);
            // v = g*t, which equals sqrt(2gh), the launch speed that just reaches the apex height.
            float verticalSpeedFromStart = offsetStartHeight * g;
            float offsetEndHeight = Mathf.Sqrt(2 * deltaMaxEndHeight / g);
            // Total flight time; the horizontal offset has to be covered in exactly this span for
            // the arc to come down at End.
            float totalTimeToEnd = offsetStartHeight + offsetEndHeight;
            // The offset, after ToXZDirection, is divided by the whole flight time, so the
            // horizontal speed stays constant through the arc while only the vertical speed
            // changes.
            Vector3 horizontalSpeed = (End - Start).ToXZDirection() / totalTimeToEnd;
            // The horizontal and vertical parts do not affect each other, so their sum keeps both
            // the apex height and the landing point.
            Velocity = horizontalSpeed + Vector3.up * verticalSpeedFromStart;
            TraversalTimeUp = offsetStartHeight;
            TraversalTimeDown = offsetEndHeight;
        }

        /// <summary>
        /// Extension that reads the body's current state. A kinematic body starts from zero
        /// velocity and gets no gravity, and gravity is also dropped when useGravity is off. The
        /// start is the transform position, mass and drag come from the body, and the
        /// position-based overload does the stepping.
        /// </summary>
        public static Vector3[] SimulateTrajectory(this Rigidbody rigid, Vector3 addedSpeed, Vector3 addedForce, float SimulateTime = 1)
        {
            Vector3 velocity = !rigid.isKinematic ? rigid.velocity : Vector3.zero;
            Vector3 gravity = rigid.useGravity && !rigid.isKinematic ? Physics.gravity : Vector3.zero;
            return SimulateTrajectory(rigid.transform.position, velocity, gravity, addedSpeed, addedForce,
                SimulateTime, rigid.mass, rigid.drag);
        }

        /// <summary>
        /// List form of the extension above, with the same state reading; points are appended to
        /// the caller's list and the number appended is returned.
        /// </summary>
        public static int SimulateTrajectory(this Rigidbody rigid, List<Vector3> points, Vector3 addedSpeed, Vector3 addedForce, float SimulateTime = 1)
        {
            Vector3 velocity = !rigid.isKinematic ? rigid.velocity : Vector3.zero;
            Vector3 gravity = rigid.useGravity && !rigid.isKinematic ? Physics.gravity : Vector3.zero;
            return SimulateTrajectory(points, rigid.transform.position, velocity, gravity, addedSpeed, addedForce,
                SimulateTime, rigid.mass, rigid.drag);
        }

        /// <summary>
        /// Predicts positions by calling CalculateNewPos once per fixed step. Slot 0 holds the
        /// start, so the array has one more entry than there are steps: simulateTime 1 with
        /// fixedDeltaTime 0.25 gives 4 steps and 5 positions. Gravity acts as the same constant
        /// acceleration on every step.
        /// </summary>
        public static Vector3[] SimulateTrajectory(Vector3 position, Vector3 velocity, Vector3 gravity, Vector3 addedSpeed, Vector3 addedForce, float simulateTime = 1.0f, float mass = 1.0f, float drag = 0.0f)
        {
            // Rounded up so the simulated span is at least simulateTime: 0.9 s with a 0.25 s step
            // gives ceil(3.6) = 4 steps. A simulateTime of zero gives zero steps, so only the
            // start position is returned.
            var simulateTimeStep = Mathf.CeilToInt(simulateTime / Time.fixedDeltaTime);
            Vector3[] positions = new Vector3[simulateTimeStep + 1];
            positions[0] = position;
            // addedForce acts for one fixed step only, as an impulse folded into the starting
            // velocity: force (0,100,0), mass 2 and step 0.02 add 1 m/s upward.
            Vector3 newForceSpeed = addedForce / mass * Time.fixedDeltaTime;
            // addedSpeed is added as is, without dividing by mass, so it changes velocity
            // directly.
            Vector3 newVelocity = velocity + addedSpeed + newForceSpeed;
            Vector3 newGravity = gravity;

            Vector3 newPosition = position;
            for (int i = 1; i < simulateTimeStep + 1; i++)
            {
                // Position and velocity carry over between iterations by ref, so each step starts
                // where the previous one ended.
                CalculateNewPos(ref newPosition, ref newVelocity, newGravity, drag);
                positions[i] = newPosition;
            }

            return positions;
        }

        /// <summary>
        /// Same stepping as the array form, but points are appended to list without clearing it, so
        /// earlier contents stay in front. The return value is the number of points added (steps
        /// plus one for the start), not list.Count.
        /// </summary>
        public static int SimulateTrajectory(List<Vector3> list, Vector3 position, Vector3 velocity, Vector3 gravity, Vector3 addedSpeed, Vector3 addedForce, float simulateTime = 1.0f, float mass = 1, float drag = 0)
        {
            var simulateTimeStep = Mathf.CeilToInt(simulateTime / Time.fixedDeltaTime);
            // The start point is appended first, just as slot 0 holds it in the array form.
            list.Add(position);
            Vector3 newForceSpeed = addedForce / mass * Time.fixedDeltaTime;
            Vector3 newVelocity = velocity + addedSpeed + newForceSpeed;
            Vector3 newGravity = gravity;
            Vector3 newPosition = position;
            // Starts at 1 to count the start point already added.
            int count = 1;
            for (int i = 1; i < simulateTimeStep + 1; i++)
            {
                CalculateNewPos(ref newPosition, ref newVelocity, newGravity, drag);
                list.Add(newPosition);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Semi-implicit Euler step with drag, as the physics engine steps a body: velocity first,
        /// then position with the new velocity.
        /// </summary>
        private static void CalculateNewPos(ref Vector3 x, ref Vector3 v, Vector3 a, float drag)
        {
            // Each call advances exactly one step of Time.fixedDeltaTime, so the step count set by
            // the callers decides how long the simulation runs.
            float dt = Time.fixedDeltaTime;

            //added this in to get physics to calculate air friction
            //this works in laymens terms by taking the current velocity
            //and multiplying it by the inverse of the drag.
            //if you take drag to be a positive value between 0 and 1 then
            //each iteration of the loop will decrease the velocity accordingly
            
            float dragFactor = 1 - (drag * dt);
            // The clamp stops a large drag from reversing the velocity. Drag 5 with a 0.02 step
            // gives a factor of 0.9, while drag 60 gives -0.2, which is clamped to 0 and stops the
            // body on the first step.
            dragFactor = dragFactor < 0 ? 0 : dragFactor;
            // Velocity is updated before position, so the position step uses the already damped
            // velocity.
            v = (v + a * dt) * dragFactor;
            // Example with v (10,0,0), a zero, drag 0 and step 0.02: x moves 0.2 along x on each
            // step.
            x = x + v * dt;
        }

        #region Raycast Methods

        /// <summary>
        /// Runs one ray as a batched job and awaits it without blocking, checking the handle
        /// between Task.Delay(1) waits. The hit is appended to hitResults only when it has a
        /// collider, so the return is 0 or 1. Any exception is logged and reported as 0.
        /// </summary>
        public static async Task<int> RaycastJobs(List<RaycastHit> hitResults, Vector3 origin, Vector3 direction,
            float distance = Mathf.Infinity, int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                // Both arrays use TempJob allocation and are disposed once the results have been
                // copied out.
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<RaycastCommand> raycastCommands = new NativeArray<RaycastCommand>(1, Allocator.TempJob);
                // maxHits of 1 means only the nearest hit along the ray is reported.
                raycastCommands[0] = new RaycastCommand(origin, direction, distance, layerMask, 1);

                // dependsJob makes the cast wait for a caller's job that writes data the cast
                // needs; the default handle adds no dependency.
                JobHandle handle = RaycastCommand.ScheduleBatch(
                    raycastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                // IsCompleted is polled instead of calling Complete straight away, so the awaiting
                // caller is not blocked while worker threads run the batch.
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                // Complete is still called after the job finishes; it syncs the job system so the
                // hit array can be read and both arrays disposed.
                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    // A miss leaves a result entry whose collider is null; those entries are
                    // skipped.
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        // Only entries with a collider are counted, so the return always equals
                        // the number of items appended.
                        hitResults.Add(raycastHits[i]);
						
                    }
                }

                raycastHits.Dispose();
                raycastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Batch form. Each command gets one result slot, and hits are appended in command order
        /// with misses dropped, so a position in hitResults does not map back to a command index.
        /// The command array is disposed here: the caller hands over ownership and must not use or
        /// dispose it after the call.
        /// </summary>
        public static async Task<int> RaycastJobs(List<RaycastHit> hitResults, NativeArray<RaycastCommand> raycastCommands, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                // Sized to the command count, giving every command its own result slot.
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(raycastCommands.Length, Allocator.TempJob);
                JobHandle handle = RaycastCommand.ScheduleBatch(
                    raycastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                // The segmented helpers rely on this disposal; they pass in arrays they built and
                // never free those arrays themselves.
                raycastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Single-result form that returns the hit itself, so a miss comes back with a null
        /// collider and callers must check it. On an exception the error is logged and a default
        /// RaycastHit is returned.
        /// </summary>
        public static async Task<RaycastHit> RaycastJobs(Vector3 origin, Vector3 direction, float distance,
            int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<RaycastCommand> raycastCommands = new NativeArray<RaycastCommand>(1, Allocator.TempJob);
                raycastCommands[0] = new RaycastCommand(origin, direction, distance, layerMask, 1);

                JobHandle handle = RaycastCommand.ScheduleBatch(
                    raycastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();
                // Copied out before disposal, since the native array cannot be read after it is
                // freed; RaycastHit is a struct, so the copy stays valid.
                RaycastHit result = raycastHits[0];

                raycastHits.Dispose();
                raycastCommands.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return new RaycastHit();
            }
        }

        #endregion

        #region Spherecast Methods

        /// <summary>
        /// Sphere version of the single-ray helper: a sphere of the given radius is swept from
        /// origin along direction, and 0 or 1 hit is appended and counted.
        /// </summary>
        public static async Task<int> SpherecastJobs(List<RaycastHit> hitResults, Vector3 origin, Vector3 direction, float radius, 
            float distance = Mathf.Infinity, int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<SpherecastCommand> spherecastCommands = new NativeArray<SpherecastCommand>(1, Allocator.TempJob);
                // SpherecastCommand takes origin, radius, then direction, which differs from the
                // order of this method's own parameters.
                spherecastCommands[0] = new SpherecastCommand (origin, radius, direction, distance, layerMask);
                JobHandle handle = SpherecastCommand.ScheduleBatch(
                    spherecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                spherecastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the sphere sweep's hit directly; a miss shows up as a null collider, and an
        /// exception as a logged error plus a default hit.
        /// </summary>
        public static async Task<RaycastHit> SpherecastJobs(Vector3 origin, Vector3 direction, float radius,
            float distance = Mathf.Infinity, int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<SpherecastCommand> spherecastCommands = new NativeArray<SpherecastCommand>(1, Allocator.TempJob);
                spherecastCommands[0] = new SpherecastCommand (origin, radius, direction, distance, layerMask);
                JobHandle handle = SpherecastCommand.ScheduleBatch(
                    spherecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();
                RaycastHit result = raycastHits[0];

                raycastHits.Dispose();
                spherecastCommands.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return new RaycastHit();
            }
        }

        /// <summary>
        /// Batch sphere form with the same rules as the batch ray form: one slot per command,
        /// misses dropped, and the command array disposed here.
        /// </summary>
        public static async Task<int> SpherecastJobs(List<RaycastHit> hitResults, NativeArray<SpherecastCommand> spherecastCommands, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(spherecastCommands.Length, Allocator.TempJob);
                JobHandle handle = SpherecastCommand.ScheduleBatch(
                    spherecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                spherecastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        #endregion

        #region Boxcast Methods

        /// <summary>
        /// Box sweep that appends its hit. Unlike the ray, sphere and capsule helpers, it waits
        /// between polls with the WaitForNextFrame awaitable from the Asyncoroutine namespace
        /// instead of Task.Delay.
        /// </summary>
        public static async Task<int> BoxcastJobs(List<RaycastHit> hitResults, Vector3 center, Vector3 direction, 
            Vector3 boxHalfSize, float distance = Mathf.Infinity, int layerMask = ~0, Quaternion boxcastRotation = default(Quaternion), 
            int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);
                NativeArray<BoxcastCommand> boxcastCommands = new NativeArray<BoxcastCommand>(1, Allocator.TempJob);
                // BoxcastCommand expects half extents, so boxHalfSize is passed straight through,
                // and boxcastRotation sets the box's orientation.
                boxcastCommands[0] = new BoxcastCommand (center, boxHalfSize, boxcastRotation, direction, distance, layerMask);
                JobHandle handle = BoxcastCommand.ScheduleBatch(
                    boxcastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                while (!handle.IsCompleted)
                {
                    await new WaitForNextFrame();
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                boxcastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the box sweep's hit directly, with the same miss and error results as the other
        /// single-hit forms.
        /// </summary>
        public static async Task<RaycastHit> BoxcastJobs(Vector3 center, Vector3 direction, Vector3 boxHalfSize, 
            float distance = Mathf.Infinity, int layerMask = ~0, Quaternion boxcastRotation = default(Quaternion), int minCommandPerJob = 1,
                JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);
                NativeArray<BoxcastCommand> boxcastCommands = new NativeArray<BoxcastCommand>(1, Allocator.TempJob);
                boxcastCommands[0] = new BoxcastCommand (center, boxHalfSize, boxcastRotation, direction, distance, layerMask);
                JobHandle handle = BoxcastCommand.ScheduleBatch(
                    boxcastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                while (!handle.IsCompleted)
                {
                    await new WaitForNextFrame();
                }

                handle.Complete();

                RaycastHit result = raycastHits[0];

                raycastHits.Dispose();
                boxcastCommands.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return new RaycastHit();
            }
        }

        /// <summary>
        /// Batch box form; like the other batch forms it owns and disposes boxcastCommands, and it
        /// polls once per frame.
        /// </summary>
        public static async Task<int> BoxcastJobs(List<RaycastHit> hitResults, NativeArray<BoxcastCommand> boxcastCommands, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(boxcastCommands.Length, Allocator.TempJob);
                JobHandle handle = BoxcastCommand.ScheduleBatch(
                    boxcastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                while (!handle.IsCompleted)
                {
                    await new WaitForNextFrame();
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                boxcastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }
        #endregion

        #region Capsulecast Methods
        /// <summary>
        /// Capsule sweep: centerP1 and centerP2 are the centres of the capsule's two end spheres of
        /// radius _radius, and both move together along direction.
        /// </summary>
        public static async Task<int> CapsulecastJobs(List<RaycastHit> hitResults, Vector3 centerP1, Vector3 centerP2, Vector3 direction, float _radius,
            float distance = Mathf.Infinity, int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<CapsulecastCommand> capsulecastCommands = new NativeArray<CapsulecastCommand>(1, Allocator.TempJob);
                capsulecastCommands[0] = new CapsulecastCommand (centerP1, centerP2, _radius, direction, distance, layerMask);
                JobHandle handle = CapsulecastCommand.ScheduleBatch(
                    capsulecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                capsulecastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Single-hit capsule form; a miss returns a hit with a null collider.
        /// </summary>
        public static async Task<RaycastHit> CapsulecastJobs(Vector3 centerP1, Vector3 centerP2, Vector3 direction, float _radius,
            float distance = Mathf.Infinity, int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);

                NativeArray<CapsulecastCommand> capsulecastCommands = new NativeArray<CapsulecastCommand>(1, Allocator.TempJob);
                capsulecastCommands[0] = new CapsulecastCommand (centerP1, centerP2, _radius, direction, distance, layerMask);
                JobHandle handle = CapsulecastCommand.ScheduleBatch(
                    capsulecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);
         
                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                RaycastHit result = raycastHits[0];

                raycastHits.Dispose();
                capsulecastCommands.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return new RaycastHit();
            }
        }

        /// <summary>
        /// Batch capsule form: one result per command, misses dropped, and the command array
        /// disposed here.
        /// </summary>
        public static async Task<int> CapsulecastJobs(List<RaycastHit> hitResults, NativeArray<CapsulecastCommand> capsulecastCommands, int minCommandPerJob = 1, JobHandle dependsJob = new JobHandle())
        {
            try
            {
                NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(capsulecastCommands.Length, Allocator.TempJob);
                JobHandle handle = CapsulecastCommand.ScheduleBatch(
                    capsulecastCommands,
                        raycastHits, minCommandPerJob, dependsJob);

                while (!handle.IsCompleted)
                {
                    await Task.Delay(1);
                }

                handle.Complete();

                int goodCommandCount = 0;
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].collider != null)
                    {
                        goodCommandCount += 1;
                        hitResults.Add(raycastHits[i]);
                    }
                }

                raycastHits.Dispose();
                capsulecastCommands.Dispose();

                return goodCommandCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }
        #endregion

        #region Linecast Methods

        /// <summary>
        /// Turns the segment from start to end into a direction and a length and runs the
        /// single-ray job, so only the first hit between the two points is found.
        /// </summary>
        public static async Task<int> LinecastJobs(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 end,
            int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle)
            )
        {
            Vector3 line = end - start;
            // When start equals end, the direction is the zero vector and the distance is 0.
            Vector3 direction = line.normalized;
            float distance = line.magnitude;
            return await PhysicsUtils.RaycastJobs(raycastHiResults, start, direction, distance, layerMask, minCommandPerJob, dependsJob);
        }

        /// <summary>
        /// Splits the line into pieces of lineSegmentLength and casts one ray per piece in a single
        /// batch. Each piece can report its own first hit, so obstacles behind the first one can
        /// still be found. At most one hit per piece is returned, in order from start to end.
        /// </summary>
        public static async Task<int> LinecastJobs_Segmented(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 end,
            float lineSegmentLength, int layerMask = ~0,
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle))
        {
            Vector3 line = end - start;
            float distance = line.magnitude;
            Vector3 direction = line.normalized;

            // Example: distance 10 and pieces of 4 give a remainder of 2 and ceil(2.5) = 3 rays,
            // starting at 0, 4 and 8 with lengths 4, 4 and 2. Distance 8 gives a remainder of 0
            // and 2 rays of length 4.
            float remainder = Mathf.Repeat(distance, lineSegmentLength);
            var rayCount = Mathf.CeilToInt(distance / lineSegmentLength);

            NativeArray<RaycastCommand> commands = new NativeArray<RaycastCommand>(
                rayCount,
                Allocator.TempJob
            );


            for (int i = 0; i < rayCount; i++)
            {
                // Only the fields needed are set here; distance is filled in below, depending on
                // whether this is the last piece.
                RaycastCommand tempRaycastCommand = new RaycastCommand()
                {
                    layerMask = layerMask,
                    direction = direction,
                    maxHits = 1,
                    from = start + (i * direction * lineSegmentLength)
                };

                if (i == rayCount - 1)
                {
                    // A remainder of about zero means the length is a whole number of pieces, so
                    // the last ray takes a full piece; using the remainder there would give a ray
                    // of zero length.
                    if (Mathf.Approximately(remainder, 0))
                    {
                        tempRaycastCommand.distance = lineSegmentLength;
                    }

                    else
                    {
                        tempRaycastCommand.distance = remainder;
                    }
                }
                else
                {
                    tempRaycastCommand.distance = lineSegmentLength;
                }

                commands[i] = tempRaycastCommand;
            }

            // The array is handed to the batch form, which disposes it after the batch.
            return await PhysicsUtils.RaycastJobs(raycastHiResults, commands, minCommandPerJob, dependsJob);
        }

        /// <summary>
        /// Converts a ray into the end point start + direction * distance and runs the segmented
        /// linecast. The covered length is distance times the length of direction, because the
        /// linecast measures the line from start to that end point.
        /// </summary>
        public static async Task<int> RaycastJobs_Segmented(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 direction, float distance,
            float lineSegmentLength, 
            int layerMask = ~0, int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle)
            )
        {
            // An infinite distance would make the end point and the piece count unbounded. Because
            // the method is async, this exception faults the returned task instead of being thrown
            // at the call site.
            if (distance == Mathf.Infinity)
            {
                throw new UnityException("RaycastJobs_Segmented() require non-infinity distance.");
            }

            return await PhysicsUtils.LinecastJobs_Segmented(
                raycastHiResults, start, start + (direction * distance),
                lineSegmentLength, layerMask, minCommandPerJob, dependsJob);
        }


        /// <summary>
        /// Collects up to maxHit hits along the ray by re-casting from just past each hit point for
        /// the remaining distance, one job at a time. Hits are appended nearest first.
        /// </summary>
        public static async Task<int> RaycastAllJobs(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 direction, float distance,
            int layerMask = ~0, int maxHit = 8,
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle)
            )
        {
            // This check sits outside the try, so the exception is not logged here; in an async
            // method it surfaces as a faulted task.
            if (distance == Mathf.Infinity)
            {
                throw new UnityException("RaycastAllJobs() require non-infinity distance.");
            }

            try
            {
                // Step taken past each hit point. Example: distance 10 and a first hit at 3 leave
                // 10 - 3.0001 = 6.9999 to cast, starting 3.0001 further along direction.
                const float surfaceSkin = 1e-4f;
                float tempDistance = distance;
                Vector3 tempStart = start;
                int resultCount = 0;
                while (true)
                {
                    // New arrays are allocated on every pass and disposed on each of the three
                    // exits below, because each cast starts from where the previous hit ended.
                    NativeArray<RaycastHit> raycastHits = new NativeArray<RaycastHit>(1, Allocator.TempJob);
                    NativeArray<RaycastCommand> raycastCommands = new NativeArray<RaycastCommand>(1, Allocator.TempJob);
                    raycastCommands[0] = new RaycastCommand(tempStart, direction, tempDistance, layerMask, 1);

                    // Every pass gets the same dependsJob; the passes still run one after another
                    // because each one awaits the previous result.
                    JobHandle handle = RaycastCommand.ScheduleBatch(
                        raycastCommands,
                            raycastHits, minCommandPerJob, dependsJob);

                    while (!handle.IsCompleted)
                    {
                        await Task.Delay(1);
                    }

                    handle.Complete();

                    if (raycastHits[0].collider != null)
                    {
                        resultCount += 1;
                        raycastHiResults.Add(raycastHits[0]);

                        // The limit is checked after the hit is stored, so a maxHit of zero or
                        // below still returns the first hit.
                        if (resultCount >= maxHit)
                        {
                            raycastHits.Dispose();
                            raycastCommands.Dispose();
                            break;
                        }
                        else
                        {
                            // The remaining length shrinks by the hit distance and the step past the
                            // surface, and the walk stops once nothing is left, so the total length
                            // covered never exceeds distance.
                            tempDistance -= raycastHits[0].distance + surfaceSkin;
                            if (tempDistance <= 0)
                            {
                                raycastHits.Dispose();
                                raycastCommands.Dispose();
                                break;
                            }

                            // The next cast begins just past the hit point, inside the collider. A
                            // cast that starts inside a collider does not report that collider, while
                            // one starting on the hit surface can hit it again at about zero distance.
                            tempStart = tempStart + (direction * (raycastHits[0].distance + surfaceSkin));
                            
                            raycastHits.Dispose();
                            raycastCommands.Dispose();
                        }

                    }
                    else
                    {
                        // A miss means no further collider in layerMask lies within the remaining
                        // length, which ends the walk.
                        raycastHits.Dispose();
                        raycastCommands.Dispose();
                        break;
                    }
                }

                return resultCount;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
                return 0;
            }
        }


        /// <summary>
        /// Endpoint form of RaycastAllJobs; the direction and length come from end - start.
        /// </summary>
        public static async Task<int> LinecastAllJobs(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 end,
            int layerMask = ~0, int maxHit = 8,
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle)
            )
        {
            return await RaycastAllJobs(
                raycastHiResults, start, (end - start).normalized, Vector3.Distance(end, start),
                layerMask, maxHit, minCommandPerJob, dependsJob);
        }

        /// <summary>
        /// Sphere version of the segmented linecast: one sweep per piece in a single batch, and at
        /// most one hit per piece.
        /// </summary>
        public static async Task<int> SpherecastJobs_Segmented(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 end,
            float _radius, float lineSegmentLength, int _layerMask = ~0,
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle))
        {
            // A radius larger than a piece is refused; as in the other async methods, the
            // exception faults the returned task.
            if (_radius > lineSegmentLength)
            {
                throw new UnityException("Radius must be lesser then or equal lineSegmentLength");
            }

            Vector3 line = end - start;
            float distance = line.magnitude;
            Vector3 direction = line.normalized;

            float remainder = Mathf.Repeat(distance, lineSegmentLength);
            var rayCount = Mathf.CeilToInt(distance / lineSegmentLength);

            NativeArray<SpherecastCommand> commands = new NativeArray<SpherecastCommand>(
                rayCount, Allocator.TempJob
            );

            for (int i = 0; i < rayCount; i++)
            {
                var tempDistance = 0f;
                if (i == rayCount - 1)
                {
                    if (Mathf.Approximately(remainder, 0))
                    {
                        tempDistance = lineSegmentLength;
                    }

                    else
                    {
                        tempDistance = remainder;
                    }
                }
                else
                {
                    tempDistance = lineSegmentLength;
                }
                // Each sweep starts i whole pieces along the line; only the last sweep can be
                // shorter than a piece.
                Vector3 newRayStart = start + (i * direction * lineSegmentLength);
                commands[i] = new SpherecastCommand(newRayStart, _radius, direction, tempDistance, _layerMask);
            }


            // SpherecastJobs disposes commands once the batch has finished.
            return await PhysicsUtils.SpherecastJobs(raycastHiResults, commands, minCommandPerJob, dependsJob);
        }

        /// <summary>
        /// Box version of the segmented sweep. It has no size check against lineSegmentLength, and
        /// every box keeps the rotation boxOri.
        /// </summary>
        public static async Task<int> BoxcastJobs_Segmented(
            List<RaycastHit> raycastHiResults, Vector3 start, Vector3 end,
            Vector3 boxSizeHalf, float lineSegmentLength, int _layerMask = ~0, Quaternion boxOri = default(Quaternion),
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle))
        {
            Vector3 line = end - start;
            float distance = line.magnitude;
            Vector3 direction = line.normalized;

            // With distance 9 and pieces of 3, Repeat gives 0 and ceil(3) = 3, so three boxes are
            // cast and the last one gets a full piece.
            float remainder = Mathf.Repeat(distance, lineSegmentLength);
            var rayCount = Mathf.CeilToInt(distance / lineSegmentLength);

            NativeArray<BoxcastCommand> commands = new NativeArray<BoxcastCommand>(
                rayCount, Allocator.TempJob
            );

            for (int i = 0; i < rayCount; i++)
            {
                var tempDistance = 0f;
                if (i == rayCount - 1)
                {
                    if (Mathf.Approximately(remainder, 0))
                    {
                        tempDistance = lineSegmentLength;
                    }

                    else
                    {
                        tempDistance = remainder;
                    }
                }
                else
                {
                    tempDistance = lineSegmentLength;
                }
                Vector3 newRayStart = start + (i * direction * lineSegmentLength);
                commands[i] = new BoxcastCommand(newRayStart, boxSizeHalf, boxOri, direction, tempDistance, _layerMask);
            }

            return await PhysicsUtils.BoxcastJobs(raycastHiResults, commands, minCommandPerJob, dependsJob);
        }

        /// <summary>
        /// Capsule version that takes a direction and a distance instead of an end point. Both end
        /// centres are shifted by the same offset for each piece, so the capsule keeps its shape.
        /// The offsets scale with the length of direction, so pieces are lineSegmentLength apart
        /// only when direction has unit length.
        /// </summary>
        public static async Task<int> CapsulecastJobs_Segmented(
            List<RaycastHit> raycastHiResults, Vector3 startPoint01, Vector3 startPoint02, Vector3 direction,
            float radius, float distance, float lineSegmentLength, int _layerMask = ~0,
            int minCommandPerJob = 1, JobHandle dependsJob = default(JobHandle))
        {
            // Unlike the other segmented helpers, this one catches its own exceptions, logs them
            // and returns 0.
            try
            {
                float remainder = Mathf.Repeat(distance, lineSegmentLength);
                var rayCount = Mathf.CeilToInt(distance / lineSegmentLength);


                NativeArray<CapsulecastCommand> commands = new NativeArray<CapsulecastCommand>(
                    rayCount, Allocator.TempJob
                );

                for (int i = 0; i < rayCount; i++)
                {
                    var tempDistance = 0f;
                    if (i == rayCount - 1)
                    {
                        if (Mathf.Approximately(remainder, 0))
                        {
                            tempDistance = lineSegmentLength;
                        }

                        else
                        {
                            tempDistance = remainder;
                        }
                    }
                    else
                    {
                        tempDistance = lineSegmentLength;
                    }
                    // Example: direction (0,0,1) with pieces of 2 moves both centres by 0, 2, 4
                    // and so on along z.
                    Vector3 newstartPoint01 = startPoint01 + (i * direction * lineSegmentLength);
                    Vector3 newstartPoint02 = startPoint02 + (i * direction * lineSegmentLength);
                    commands[i] = new CapsulecastCommand(newstartPoint01, newstartPoint02, radius, direction, tempDistance, _layerMask);
                }

                return await PhysicsUtils.CapsulecastJobs(raycastHiResults, commands, minCommandPerJob, dependsJob);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }

            return 0;
        }

        #endregion

        #region Filtered Raycast Methods

        /// <summary>
        /// Decides how the filter helpers compare each hit's transform with filterTransform. Equal
        /// drops only that transform, FilterChild drops it and every descendant, FilterParent drops
        /// it and every ancestor, and FilterHierarchy drops both sets. Siblings and other branches
        /// are kept.
        /// </summary>
        public enum FilterTransform
        {
            Equal, FilterChild, FilterParent, FilterHierarchy
        }

        /// <summary>
        /// Runs Physics.RaycastAll, appends only the hits that pass the filter to hitInfos and
        /// returns how many were appended. RaycastAll does not sort its hits, so the appended order
        /// is not by distance.
        /// </summary>
        public static int RaycastFilter(Ray ray, LayerMask mask, FilterTransform filter, Transform filterTransform, IList<RaycastHit> hitInfos, float length = Mathf.Infinity, QueryTriggerInteraction queryTrigger = QueryTriggerInteraction.UseGlobal)
        {
            int addedToHitCount = 0;
            // The engine applies mask and queryTrigger first; the transform filter then runs on
            // whatever comes back.
            RaycastHit[] rayCastResults = Physics.RaycastAll(ray, length, mask, queryTrigger);
            for (int index = 0; index < rayCastResults.Length; index++)
            {
                RaycastHit rayCastHit = rayCastResults[index];
                switch (filter)
                {
                    case FilterTransform.Equal:
                        {
                            // Reference comparison: a hit on a child of filterTransform still
                            // passes.
                            if (rayCastHit.transform == filterTransform)
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterChild:
                        {
                            // IsChildOf is true for the transform itself and for any deeper
                            // descendant, so this also drops hits on filterTransform.
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterParent:
                        {
                            // Reversed test: the hit is dropped when its transform is
                            // filterTransform or one of its ancestors, such as a root object above
                            // the caster.
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterHierarchy:
                        {
                            // Descendants are dropped first, then ancestors; a transform in
                            // neither chain, such as a sibling, reaches the add below.
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                }
                // Reached through break from every case, and also for a filter value outside the
                // four names, in which case the hit is added unfiltered.
                hitInfos.Add(rayCastHit);
                addedToHitCount += 1;
            }
            return addedToHitCount;
        }

        /// <summary>
        /// Sphere sweep with the same four filter rules as RaycastFilter.
        /// </summary>
        public static int SpherecastFilter(Ray ray, float radius, LayerMask mask, FilterTransform filter, Transform filterTransform, IList<RaycastHit> hitInfos, float length = Mathf.Infinity, QueryTriggerInteraction queryTrigger = QueryTriggerInteraction.UseGlobal)
        {
            int addedToHitCount = 0;
            RaycastHit[] rayCastResults = Physics.SphereCastAll(ray, radius, length, mask, queryTrigger);
            for (int index = 0; index < rayCastResults.Length; index++)
            {
                RaycastHit rayCastHit = rayCastResults[index];
                switch (filter)
                {
                    case FilterTransform.Equal:
                        {
                            if (rayCastHit.transform == filterTransform)
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterChild:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterParent:
                        {
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterHierarchy:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                }
                hitInfos.Add(rayCastHit);
                addedToHitCount += 1;
            }
            return addedToHitCount;
        }

        /// <summary>
        /// Box sweep with the same filter rules; boxSize is the full size and is halved to give the
        /// half extents the engine expects.
        /// </summary>
        public static int BoxcastFilter(Ray ray, Vector3 boxSize, LayerMask mask, FilterTransform filter, Transform filterTransform, IList<RaycastHit> hitInfos, float length = Mathf.Infinity, QueryTriggerInteraction queryTrigger = QueryTriggerInteraction.UseGlobal)
        {
            int addedToHitCount = 0;
            // The box is turned with LookRotation of the ray direction, so its local z axis points
            // along the sweep and boxSize.z is its depth along the ray.
            RaycastHit[] rayCastResults = Physics.BoxCastAll(ray.origin, boxSize/2, ray.direction, Quaternion.LookRotation(ray.direction), length, mask, queryTrigger);
            for (int index = 0; index < rayCastResults.Length; index++)
            {
                RaycastHit rayCastHit = rayCastResults[index];
                switch (filter)
                {
                    case FilterTransform.Equal:
                        {
                            if (rayCastHit.transform == filterTransform)
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterChild:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterParent:
                        {
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterHierarchy:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                }
                hitInfos.Add(rayCastHit);
                addedToHitCount += 1;
            }
            return addedToHitCount;
        }

        /// <summary>
        /// Capsule sweep between the end centres point1 and point2; it takes no Ray, but the filter
        /// rules are the same.
        /// </summary>
        public static int CapsulecastFilter(Vector3 point1, Vector3 point2, float radius, Vector3 direction, LayerMask mask, FilterTransform filter, Transform filterTransform, IList<RaycastHit> hitInfos, float length = Mathf.Infinity, QueryTriggerInteraction queryTrigger = QueryTriggerInteraction.UseGlobal)
        {
            int addedToHitCount = 0;
            RaycastHit[] rayCastResults = Physics.CapsuleCastAll(point1, point2, radius, direction, length, mask, queryTrigger);
            for (int index = 0; index < rayCastResults.Length; index++)
            {
                RaycastHit rayCastHit = rayCastResults[index];
                switch (filter)
                {
                    case FilterTransform.Equal:
                        {
                            if (rayCastHit.transform == filterTransform)
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterChild:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterParent:
                        {
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                    case FilterTransform.FilterHierarchy:
                        {
                            if (rayCastHit.transform.IsChildOf(filterTransform))
                            {
                                // no add
                                continue;
                            }
                            if (filterTransform.IsChildOf(rayCastHit.transform))
                            {
                                // no add
                                continue;
                            }
                            break;
                        }
                }
                hitInfos.Add(rayCastHit);
                addedToHitCount += 1;
            }
            return addedToHitCount;
        }
        #endregion 

        #region RaycastHit Comparer

        /// <summary>
        /// Comparer for FilterHit: true when the first hit is strictly higher in world y, so the
        /// kept hit ends up being the highest.
        /// </summary>
        public static readonly Func<RaycastHit, RaycastHit, bool> FindHigherHit = (firstHit, secondHit) =>
        {
            return firstHit.point.y > secondHit.point.y;
        };

        /// <summary>
        /// Mirror of FindHigherHit that keeps the lowest hit.
        /// </summary>
        public static readonly Func<RaycastHit, RaycastHit, bool> FindLowerHit = (firstHit, secondHit) =>
        {
            return firstHit.point.y < secondHit.point.y;
        };
   
        /// <summary>
        /// Folds the hits into one: the current best stays when ComparerFunc(best, hit) is true and
        /// is otherwise replaced by the new hit. With FindHigherHit and y values 1, 3, 2: 1 is
        /// taken first, (1, 3) is false so 3 replaces it, and (3, 2) is true so 3 stays. On a tie
        /// the comparer returns false, so the later hit wins. An empty sequence gives a default
        /// RaycastHit.
        /// </summary>
        public static RaycastHit FilterHit(this IEnumerable<RaycastHit> hitInfos, Func<RaycastHit, RaycastHit, bool> ComparerFunc)
        {
            // Nullable, so the first hit is taken without calling the comparer against an empty
            // value.
            RaycastHit? bestHit = null;

            foreach (var hit in hitInfos)
            {
                if (bestHit != null)
                {
                    if (ComparerFunc(bestHit.Value, hit))
                    {
                        bestHit = bestHit.Value;
                    }
                    else
                    {
                        bestHit = hit;
                    }        
                }
                else
                {
                    bestHit = hit;
                }
            }
            return bestHit == null ? new RaycastHit() : bestHit.Value;
        }

        #endregion

        /// <summary>
        /// Synchronous counterpart of the linecast helpers: it returns all hits between the two
        /// points through Physics.RaycastAll, with the ray length set to the distance between them.
        /// </summary>
        public static RaycastHit[] LinecastAll(Vector3 point1, Vector3 point2, LayerMask layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 dir = (point2 - point1);
            return Physics.RaycastAll(point1, dir.normalized, dir.magnitude, layerMask, queryTriggerInteraction);
        }
    }
}
