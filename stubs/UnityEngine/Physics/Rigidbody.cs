// Stand-in for Unity, written for this project: Rigidbody, the body settings the project reads. Nothing in the
// project lets the physics step move bodies, so none is moved; a body (kinematic or not) makes its colliders take
// part in trigger messages.
namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
    }
}
