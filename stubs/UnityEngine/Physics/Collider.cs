// Stand-in for Unity, written for this project: Collider and its kinds (box, sphere, capsule) in their Transform's
// space. Each kind gives its world shape as a convex core (box corners, a centre, a segment) widened by a radius,
// which is what the queries in Physics.cs measure.
namespace UnityEngine
{
    public abstract partial class Collider : Component
    {
        static Collider() { EngineLoop.OnFixedStep += Physics.StepTriggers; }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world shape: the convex hull of these points, widened by radius.</summary>
        internal abstract void GetShape(out Vector3[] points, out float radius);

        public Bounds bounds
        {
            get
            {
                GetShape(out var points, out var radius);
                var b = new Bounds(points[0], Vector3.zero);
                foreach (var p in points) b.Encapsulate(p);
                b.Expand(radius * 2f);
                return b;
            }
        }

        /// <summary>The nearest point on the collider; a point inside it is its own answer.</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            GetShape(out var points, out var radius);
            float d = Physics.Distance(new[] { position }, points, out _, out var onCore);
            return d <= radius ? position : onCore + (position - onCore) * (radius / d);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetShape(out Vector3[] points, out float radius)
        {
            points = new Vector3[8];
            for (int i = 0; i < 8; i++) points[i] = transform.TransformPoint(center + Physics.Corner(i, size * 0.5f));
            radius = 0f;
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void GetShape(out Vector3[] points, out float radius)
        {
            var s = transform.lossyScale;
            points = new[] { transform.TransformPoint(center) };
            radius = this.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }
    }

    /// <summary>direction 0, 1, 2: the capsule's axis is local X, Y or Z; the radius scales with the other two axes.</summary>
    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override void GetShape(out Vector3[] points, out float radius)
        {
            var s = transform.lossyScale;
            int a = direction;
            radius = this.radius * Mathf.Max(Mathf.Abs(s[(a + 1) % 3]), Mathf.Abs(s[(a + 2) % 3]));
            var axis = Vector3.zero;
            axis[a] = 1f;
            var half = transform.TransformDirection(axis) * Mathf.Max(0f, height * Mathf.Abs(s[a]) / 2f - radius);
            var mid = transform.TransformPoint(center);
            points = new[] { mid - half, mid + half };
        }
    }
}
