// Stand-in for Unity, written for this project: Physics. Queries are answered geometrically against the active,
// enabled colliders of the scene. Every shape (collider or query) is a convex core widened by a radius; GJK gives
// the distance between two cores, and a cast moves the query shape along its direction by Newton steps on that
// distance (the distance along a line is convex, so the steps never pass the first contact: exact at once on flat
// faces, fast on round ones). The fixed step sends OnTriggerEnter/OnTriggerExit to the scripts of both colliders
// when a trigger and another collider start/stop overlapping and one side has a Rigidbody (kinematic or not).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Collections;
using Unity.Jobs;

namespace UnityEngine
{
    public static partial class Physics
    {
        const float k_ContactGap = 1e-4f;
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            EngineLoop.ResetStatics += () =>
            {
                gravity = new Vector3(0f, -9.81f, 0f);
                s_Touching.Clear();
            };
        }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>A ray starting inside (or on) a collider doesn't report it.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(Scene(), new[] { origin }, 0f, direction, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        // The shape casts report colliders the shape already overlaps at its start with distance 0 and point zero.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(Scene(), new[] { ray.origin }, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(Scene(), Box(center, halfExtents, orientation), 0f, direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(Scene(), new[] { point1, point2 }, radius, direction, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        internal struct Body
        {
            public Collider collider;
            public Vector3[] points;
            public float radius;
            public int layer;
            public bool isTrigger;
        }

        static bool IsActive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>The active colliders' world shapes as they are now (read on the main thread).</summary>
        internal static List<Body> Scene()
        {
            var bodies = new List<Body>();
            foreach (var go in EngineLoop.GameObjects)
            {
                foreach (var c in go.m_Components)
                {
                    if (!(c is Collider col) || !IsActive(col)) continue;
                    col.GetShape(out var points, out var radius);
                    bodies.Add(new Body { collider = col, points = points, radius = radius, layer = go.layer, isTrigger = col.isTrigger });
                }
            }
            return bodies;
        }

        /// <summary>Corner i (0..7) of a box with these half extents around the origin.</summary>
        internal static Vector3 Corner(int i, Vector3 half)
        {
            return Vector3.Scale(half, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i >> 1 & 2) - 1));
        }

        internal static Vector3[] Box(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            var points = new Vector3[8];
            for (int i = 0; i < 8; i++) points[i] = center + orientation * Corner(i, halfExtents);
            return points;
        }

        /// <summary>Sweeps the query shape along direction up to maxDistance; one hit per collider it reaches, in scene
        /// order. A collider touched at the start is reported (distance 0, point zero) only when startHits is set.</summary>
        internal static List<RaycastHit> Cast(List<Body> scene, Vector3[] shape, float radius, Vector3 direction, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction, bool startHits)
        {
            var hits = new List<RaycastHit>();
            direction = direction.normalized;
            var moved = new Vector3[shape.Length];
            foreach (var body in scene)
            {
                if ((layerMask & (1 << body.layer)) == 0) continue;
                if (body.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                float t = 0f;
                for (int step = 0; step < 64 && t <= maxDistance; step++)
                {
                    for (int i = 0; i < shape.Length; i++) moved[i] = shape[i] + direction * t;
                    float d = Distance(moved, body.points, out var onShape, out var onBody);
                    var n = d > 1e-6f ? (onBody - onShape) / d : direction;
                    float gap = d - radius - body.radius;
                    if (gap <= k_ContactGap)
                    {
                        if (step > 0) hits.Add(new RaycastHit { m_Collider = body.collider, point = onBody - n * body.radius, distance = t });
                        else if (startHits) hits.Add(new RaycastHit { m_Collider = body.collider });
                        break;
                    }
                    float closing = Vector3.Dot(direction, n);
                    if (closing <= 1e-6f) break;
                    t += gap / closing;
                }
            }
            return hits;
        }

        /// <summary>The nearest hit of a single cast (a batched command), or a default hit with a null collider.</summary>
        internal static RaycastHit Nearest(List<Body> scene, Vector3[] shape, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var best = new RaycastHit();
            foreach (var hit in Cast(scene, shape, radius, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false))
            {
                if (best.m_Collider == null || hit.distance < best.distance) best = hit;
            }
            return best;
        }

        /// <summary>Takes the scene as it is now and answers the commands on a worker thread, one result slot each.</summary>
        internal static JobHandle Schedule<T>(NativeArray<T> commands, NativeArray<RaycastHit> results, JobHandle dependsOn,
            Func<List<Body>, T, RaycastHit> cast) where T : struct
        {
            var scene = Scene();
            var after = dependsOn.m_Task ?? Task.CompletedTask;
            return new JobHandle
            {
                m_Task = after.ContinueWith(_ =>
                {
                    for (int i = 0; i < commands.Length; i++) results[i] = cast(scene, commands[i]);
                }, TaskScheduler.Default)
            };
        }

        /// <summary>Trigger messages for the pairs that started or stopped overlapping. A pair whose collider was
        /// disabled, deactivated or destroyed is dropped without OnTriggerExit, as in Unity.</summary>
        internal static void StepTriggers()
        {
            var scene = Scene();
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < scene.Count; i++)
            {
                for (int j = i + 1; j < scene.Count; j++)
                {
                    Body a = scene[i], b = scene[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = a.collider.attachedRigidbody, rb = b.collider.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Distance(a.points, b.points, out _, out _) > a.radius + b.radius) continue;
                    var pair = (a.collider, b.collider);
                    touching.Add(pair);
                    if (!s_Touching.Contains(pair)) entered.Add(pair);
                }
            }
            var left = new List<(Collider, Collider)>();
            foreach (var pair in s_Touching)
            {
                if (!touching.Contains(pair) && IsActive(pair.Item1) && IsActive(pair.Item2)) left.Add(pair);
            }
            s_Touching = touching;
            foreach (var pair in entered) Send(pair, "OnTriggerEnter");
            foreach (var pair in left) Send(pair, "OnTriggerExit");
        }

        static void Send((Collider, Collider) pair, string message)
        {
            EngineLoop.SendToScripts(pair.Item1.gameObject, message, pair.Item2);
            EngineLoop.SendToScripts(pair.Item2.gameObject, message, pair.Item1);
        }

        /// <summary>GJK: the distance between the convex hulls of two point sets, with the closest point of each
        /// (0 when they overlap).</summary>
        internal static float Distance(Vector3[] a, Vector3[] b, out Vector3 onA, out Vector3 onB)
        {
            var sa = new Vector3[4];
            var sb = new Vector3[4];
            var weights = new float[4];
            int count = 0;
            onA = a[0];
            onB = b[0];
            var v = onA - onB;
            for (int iteration = 0; iteration < 64; iteration++)
            {
                float vv = v.sqrMagnitude;
                if (vv < 1e-12f) return 0f;
                Vector3 pa = Support(a, -v), pb = Support(b, v);
                if (vv - Vector3.Dot(v, pa - pb) <= 1e-6f * vv) break;
                sa[count] = pa;
                sb[count] = pb;
                count++;
                count = ClosestOnSimplex(sa, sb, count, weights);
                if (count == 4) return 0f;
                onA = onB = Vector3.zero;
                for (int i = 0; i < count; i++)
                {
                    onA += sa[i] * weights[i];
                    onB += sb[i] * weights[i];
                }
                v = onA - onB;
            }
            return v.magnitude;
        }

        static Vector3 Support(Vector3[] points, Vector3 direction)
        {
            var best = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                if (Vector3.Dot(points[i], direction) > Vector3.Dot(best, direction)) best = points[i];
            }
            return best;
        }

        /// <summary>Finds the face of the simplex (points sa[i] - sb[i]) nearest the origin by trying every subset:
        /// each subset's affine projection of the origin counts when its weights are all non-negative. The simplex is
        /// cut down to that face, its weights set; returns its size.</summary>
        static int ClosestOnSimplex(Vector3[] sa, Vector3[] sb, int count, float[] weights)
        {
            int bestMask = 1;
            float bestDistance = float.PositiveInfinity;
            var bestWeights = new double[4];
            var w = new double[4];
            var idx = new int[4];
            for (int mask = 1; mask < 1 << count; mask++)
            {
                int m = 0;
                for (int i = 0; i < count; i++) if ((mask & 1 << i) != 0) idx[m++] = i;
                if (!AffineWeights(sa, sb, idx, m, w)) continue;
                var x = Vector3.zero;
                for (int i = 0; i < m; i++) x += (sa[idx[i]] - sb[idx[i]]) * (float)w[i];
                if (x.sqrMagnitude >= bestDistance) continue;
                bestDistance = x.sqrMagnitude;
                bestMask = mask;
                Array.Copy(w, bestWeights, m);
            }
            int kept = 0;
            for (int i = 0; i < count; i++)
            {
                if ((bestMask & 1 << i) == 0) continue;
                sa[kept] = sa[i];
                sb[kept] = sb[i];
                weights[kept] = (float)bestWeights[kept];
                kept++;
            }
            return kept;
        }

        /// <summary>Weights (summing to 1) of the point nearest the origin on the affine hull of the chosen simplex
        /// points; false when the points are degenerate or a weight is negative.</summary>
        static bool AffineWeights(Vector3[] sa, Vector3[] sb, int[] idx, int m, double[] w)
        {
            var p0 = sa[idx[0]] - sb[idx[0]];
            int n = m - 1;
            var g = new double[3, 4];
            for (int j = 0; j < n; j++)
            {
                var ej = sa[idx[j + 1]] - sb[idx[j + 1]] - p0;
                for (int k = 0; k < n; k++) g[j, k] = Vector3.Dot(ej, sa[idx[k + 1]] - sb[idx[k + 1]] - p0);
                g[j, n] = -Vector3.Dot(ej, p0);
            }
            // Gaussian elimination with partial pivoting on the n x n Gram system.
            double tiny = 1e-12 * (1 + (n > 0 ? g[0, 0] : 0));
            for (int c = 0; c < n; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < n; r++) if (Math.Abs(g[r, c]) > Math.Abs(g[pivot, c])) pivot = r;
                if (Math.Abs(g[pivot, c]) < tiny) return false;
                for (int k = 0; k <= n; k++) { var t = g[c, k]; g[c, k] = g[pivot, k]; g[pivot, k] = t; }
                for (int r = 0; r < n; r++)
                {
                    if (r == c) continue;
                    double f = g[r, c] / g[c, c];
                    for (int k = c; k <= n; k++) g[r, k] -= f * g[c, k];
                }
            }
            double sum = 0;
            for (int j = 0; j < n; j++)
            {
                w[j + 1] = g[j, n] / g[j, j];
                sum += w[j + 1];
            }
            w[0] = 1 - sum;
            for (int i = 0; i < m; i++) if (w[i] < 0) return false;
            return true;
        }
    }
}
