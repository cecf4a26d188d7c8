// Stand-in for the Ximmerse VR interaction SDK, written for this project: the controllers and their pointer ray.
// The device's buttons are whatever the host sets.
using System;
using UnityEngine;

namespace Ximmerse.RxVRInteraction
{
    /// <summary>A pointer ray along its transform's forward, cast against the scene's colliders every frame.</summary>
    public class PointerRayRenderer : MonoBehaviour
    {
        public float MaxDistance = 10f;

        public bool HasEndPoint { get; private set; }
        public Transform RaycastAt { get; private set; }
        public Vector3 EndPoint { get; private set; }
        public Vector3 RaycastDirection { get; private set; }

        public void Cast()
        {
            RaycastDirection = transform.forward;
            RaycastHit nearest = default;
            foreach (var hit in Physics.RaycastAll(new Ray(transform.position, RaycastDirection), MaxDistance, ~0, QueryTriggerInteraction.Ignore))
            {
                if (nearest.collider == null || hit.distance < nearest.distance) nearest = hit;
            }
            HasEndPoint = nearest.collider != null;
            RaycastAt = HasEndPoint ? nearest.transform : null;
            EndPoint = HasEndPoint ? nearest.point : transform.position + RaycastDirection * MaxDistance;
        }

        protected virtual void Update()
        {
            Cast();
        }
    }
}

namespace Ximmerse.RxVRInteraction.Implementation
{
    /// <summary>A hand controller. RightController is the right one, registered when it wakes.</summary>
    public class RXVRController : MonoBehaviour
    {
        public bool IsRightHand = true;
        public PointerRayRenderer Pointer;

        public static RXVRController RightController { get; private set; }

        public event Action<RXVRRaycastInfo, RXVRTriggerInfo> OnTriggerClick;

        void Awake()
        {
            if (IsRightHand) RightController = this;
        }

        /// <summary>The device's trigger click: reports what the pointer ray hits now.</summary>
        public void TriggerClick()
        {
            var info = new RXVRRaycastInfo();
            if (Pointer != null)
            {
                Pointer.Cast();
                info.HitOn = Pointer.HasEndPoint ? Pointer.RaycastAt.gameObject : null;
                info.HitPoint = Pointer.EndPoint;
            }
            OnTriggerClick?.Invoke(info, new RXVRTriggerInfo { IsPressed = true });
        }
    }

    public class RXVRRaycastInfo
    {
        public GameObject HitOn;
        public Vector3 HitPoint;
    }

    public class RXVRTriggerInfo
    {
        public bool IsPressed;
    }
}
