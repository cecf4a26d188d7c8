// Stand-in for Unity, written for this project: RaycastHit, LayerMask and QueryTriggerInteraction.
namespace UnityEngine
{
    /// <summary>A default hit (a miss) has a null collider.</summary>
    public partial struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get { return m_Collider; } }

        /// <summary>As in Unity: the transform of the hit collider's Rigidbody when it has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }

    public partial struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    /// <summary>UseGlobal follows Physics.queriesHitTriggers, which is true by default: triggers are hit.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }
}
