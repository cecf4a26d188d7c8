using System.Collections.Generic;
using AlsaZo.UnityNetworking;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// The network identity of a synced object: the same NetworkID names the same object on every
    /// node. At most one node owns it at a time; the owner moves it for everyone (SyncTransform).
    /// </summary>
    public class SyncIdentity : MonoBehaviour
    {
        /// <summary>
        /// Every live instance registers in Awake and leaves in OnDestroy.
        /// </summary>
        private static readonly List<SyncIdentity> entities = new List<SyncIdentity>();

        public static IReadOnlyList<SyncIdentity> Entities { get { return entities; } }

        public int NetworkID;

        /// <summary>
        /// The synced object; left empty, this identity's own GameObject.
        /// </summary>
        public GameObject TargetGameObject;

        /// <summary>
        /// The node this identity is synced through; left empty, TiNet.Instance.
        /// </summary>
        public TiNet Net;

        // NodeID of the owner, 0 for none
        private int ownerID;

        public bool HasNoOwner { get { return ownerID == 0; } }

        public bool IsOwnedByOtherNode { get { return ownerID != 0 && ownerID != Node.LocalNode.NodeID; } }

        internal bool IsOwnedByLocalNode { get { return ownerID != 0 && ownerID == Node.LocalNode.NodeID; } }

        internal int OwnerID { get { return ownerID; } }

        internal TiNet Node { get { return Net != null ? Net : TiNet.Instance; } }

        private void Awake()
        {
            if (TargetGameObject == null)
            {
                TargetGameObject = gameObject;
            }
            entities.Add(this);
        }

        private void OnDestroy()
        {
            entities.Remove(this);
        }

        public static bool Get(GameObject target, out SyncIdentity identity)
        {
            identity = entities.Find(e => e.TargetGameObject == target);
            return identity != null;
        }

        public static bool Get(int networkId, out SyncIdentity identity)
        {
            identity = entities.Find(e => e.NetworkID == networkId);
            return identity != null;
        }

        /// <summary>
        /// Makes this node the owner here and on every node it reaches.
        /// </summary>
        public void ClaimOwner()
        {
            ownerID = Node.LocalNode.NodeID;
            Node.SendToAll(new SyncOwnerMessage { NetworkID = NetworkID, OwnerID = ownerID });
        }

        /// <summary>
        /// Gives the object back to no owner everywhere; does nothing unless this node owns it.
        /// </summary>
        public void UnClaimOwner()
        {
            if (!IsOwnedByLocalNode)
            {
                return;
            }
            ownerID = 0;
            Node.SendToAll(new SyncOwnerMessage { NetworkID = NetworkID, OwnerID = 0 });
        }

        internal static SyncIdentity Find(TiNet net, int networkId)
        {
            return entities.Find(e => e.NetworkID == networkId && e.Node == net);
        }

        internal static void OnOwnerMessage(TiNet net, int networkId, int ownerId)
        {
            var identity = Find(net, networkId);
            if (identity != null)
            {
                identity.ownerID = ownerId;
            }
        }

        /// <summary>
        /// What a node that left the network owned has no owner any more.
        /// </summary>
        internal static void OnNodeLeft(TiNet net, int nodeId)
        {
            foreach (var identity in entities)
            {
                if (identity.ownerID == nodeId && identity.Node == net)
                {
                    identity.ownerID = 0;
                }
            }
        }
    }
}
