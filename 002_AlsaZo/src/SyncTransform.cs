using System;
using AlsaZo.UnityNetworking;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Syncs the local pose (position, rotation, scale) of its SyncIdentity's target: while this
    /// node owns it, each frame's change goes to the other nodes; a pose from the owner is applied
    /// here and raises OnSyncTransformChanged.
    /// </summary>
    [RequireComponent(typeof(SyncIdentity))]
    public class SyncTransform : MonoBehaviour
    {
        public event Action<GameObject> OnSyncTransformChanged;

        private SyncIdentity identity;
        // the pose last sent or applied
        private Vector3 position;
        private Quaternion rotation;
        private Vector3 scale;

        private void Awake()
        {
            identity = GetComponent<SyncIdentity>();
        }

        private void LateUpdate()
        {
            if (!identity.IsOwnedByLocalNode)
            {
                return;
            }
            var t = identity.TargetGameObject.transform;
            if (t.localPosition == position && t.localRotation == rotation && t.localScale == scale)
            {
                return;
            }
            position = t.localPosition;
            rotation = t.localRotation;
            scale = t.localScale;
            identity.Node.SendToAll(new SyncTransformMessage { NetworkID = identity.NetworkID, LocalPosition = position, LocalRotation = rotation, LocalScale = scale });
        }

        /// <summary>
        /// Only a pose sent by the object's current owner is applied.
        /// </summary>
        internal static void OnTransformMessage(TiNet net, SyncTransformMessage message, I_TiNetNode from)
        {
            var target = SyncIdentity.Find(net, message.NetworkID);
            var sync = target != null ? target.GetComponent<SyncTransform>() : null;
            if (sync == null || target.OwnerID != from.NodeID)
            {
                return;
            }
            var t = target.TargetGameObject.transform;
            t.localPosition = sync.position = message.LocalPosition;
            t.localRotation = sync.rotation = message.LocalRotation;
            t.localScale = sync.scale = message.LocalScale;
            sync.OnSyncTransformChanged?.Invoke(target.TargetGameObject);
        }
    }
}
