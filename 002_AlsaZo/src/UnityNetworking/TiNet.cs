using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using TinyNetworking;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// A network node. While networking it listens for links at Address:Port and opens a link to
    /// each endpoint in Peers, and to no other. A node sends over the links it opened and reads
    /// the links it accepted; the first frame on a link introduces the node that opened it, which
    /// then counts among Nodes until that link closes. Frames arrive on socket threads and are
    /// handled in Update, on the frame loop.
    /// </summary>
    public class TiNet : SingletonMonobehaviour<TiNet>
    {
        public string Address = "127.0.0.1";
        public int Port = 7700;

        /// <summary>
        /// The other nodes as "address:port", for example "127.0.0.1:7701".
        /// </summary>
        public List<string> Peers = new List<string>();

        public string NodeName = "TiNet";
        public string CustomTag = string.Empty;

        /// <summary>
        /// Real seconds between attempts to reach a peer that can't be reached yet.
        /// </summary>
        public float ConnectInterval = 0.5f;

        private TiNetNode localNode;
        private readonly List<I_TiNetNode> nodes = new List<I_TiNetNode>();
        private readonly List<IPEndPoint> peerEndPoints = new List<IPEndPoint>();
        // null while the link is being opened
        private readonly Dictionary<IPEndPoint, TcpLink> openedLinks = new Dictionary<IPEndPoint, TcpLink>();
        private readonly Dictionary<IPEndPoint, float> nextAttempt = new Dictionary<IPEndPoint, float>();
        private readonly Dictionary<TcpLink, TiNetNode> acceptedLinks = new Dictionary<TcpLink, TiNetNode>();
        private TcpPeer peer;
        // Each run has its own inbox, so what a closed run's sockets still queue is never handled.
        private ConcurrentQueue<Action> inbox;

        private bool isNetworking;

        public I_TiNetNode LocalNode { get { return localNode; } }

        /// <summary>
        /// The other nodes this one knows now.
        /// </summary>
        public IReadOnlyList<I_TiNetNode> Nodes { get { return nodes; } }

        protected override void Awake()
        {
            base.Awake();
            localNode = new TiNetNode { IsLocalNode = true, NodeID = Math.Max(1, Guid.NewGuid().GetHashCode() & int.MaxValue) };
        }

        /// <summary>
        /// Does nothing while already networking. Throws, and stays stopped, when Address:Port is
        /// taken or a peer isn't "address:port".
        /// </summary>
        public void StartNetworking()
        {
            if (isNetworking)
            {
                return;
            }
            var self = new IPEndPoint(IPAddress.Parse(Address), Port);
            peerEndPoints.Clear();
            foreach (var item in Peers)
            {
                var endPoint = IPEndPoint.Parse(item);
                if (!endPoint.Equals(self))
                {
                    peerEndPoints.Add(endPoint);
                }
            }
            var queue = new ConcurrentQueue<Action>();
            peer = new TcpPeer(self, (link, frame) => queue.Enqueue(() => OnFrame(link, frame)));
            inbox = queue;
            isNetworking = true;

            localNode.Address = self.Address;
            localNode.NodeName = NodeName;
            localNode.CustomTag = CustomTag;
            localNode.NodeStartTime = DateTime.Now;
        }

        /// <summary>
        /// Closes every link; the other nodes are forgotten. Does nothing while not networking.
        /// </summary>
        public void StopNetworking()
        {
            if (!isNetworking)
            {
                return;
            }
            isNetworking = false;
            peer.Close();
            peer = null;
            inbox = null;
            openedLinks.Clear();
            nextAttempt.Clear();
            acceptedLinks.Clear();
            foreach (var node in nodes)
            {
                SyncIdentity.OnNodeLeft(this, node.NodeID);
            }
            nodes.Clear();
        }

        internal void SendToAll(TiNetMessage message)
        {
            if (!isNetworking)
            {
                return;
            }
            var frame = message.Serialize();
            foreach (var link in openedLinks.Values)
            {
                link?.Send(frame);
            }
        }

        private void Update()
        {
            if (!isNetworking)
            {
                return;
            }
            foreach (var endPoint in peerEndPoints)
            {
                if (openedLinks.ContainsKey(endPoint) || (nextAttempt.TryGetValue(endPoint, out var time) && Time.realtimeSinceStartup < time))
                {
                    continue;
                }
                openedLinks[endPoint] = null;
                var queue = inbox;
                peer.Connect(endPoint, link => queue.Enqueue(() => OnOpened(endPoint, link)));
            }
            // A callback may stop (and start) networking, which swaps the inbox.
            while (isNetworking && inbox.TryDequeue(out var action))
            {
                action();
            }
        }

        private void OnOpened(IPEndPoint endPoint, TcpLink link)
        {
            if (link == null)
            {
                openedLinks.Remove(endPoint);
                nextAttempt[endPoint] = Time.realtimeSinceStartup + ConnectInterval;
                return;
            }
            openedLinks[endPoint] = link;
            var introduction = new TiNetNodeMessage { NodeID = localNode.NodeID, NodeName = localNode.NodeName, CustomTag = localNode.CustomTag, NodeStartTime = localNode.NodeStartTime };
            link.Send(introduction.Serialize());
            // The node reached may have joined (or rejoined) after a claim: it hears what this node owns.
            foreach (var identity in SyncIdentity.Entities)
            {
                if (identity.Node == this && identity.IsOwnedByLocalNode)
                {
                    link.Send(new SyncOwnerMessage { NetworkID = identity.NetworkID, OwnerID = localNode.NodeID }.Serialize());
                }
            }
        }

        private void OnFrame(TcpLink link, byte[] frame)
        {
            if (frame == null)
            {
                OnClosed(link);
                return;
            }
            var message = TiNetMessage.Deserialize(frame);
            TiNetNode from;
            if (message is TiNetNodeMessage introduction)
            {
                from = new TiNetNode { Address = link.RemoteEndPoint.Address, NodeID = introduction.NodeID, NodeName = introduction.NodeName, CustomTag = introduction.CustomTag, NodeStartTime = introduction.NodeStartTime };
                acceptedLinks[link] = from;
                nodes.Add(from);
            }
            else if (message == null || !acceptedLinks.TryGetValue(link, out from))
            {
                Debug.LogWarningFormat("TiNet: frame from {0} ignored, its code is unknown or its node not introduced", link.RemoteEndPoint);
            }
            else if (message is SyncOwnerMessage owner)
            {
                SyncIdentity.OnOwnerMessage(this, owner.NetworkID, owner.OwnerID);
            }
            else if (message is SyncTransformMessage pose)
            {
                SyncTransform.OnTransformMessage(this, pose, from);
            }
            else
            {
                TiNetMessageHandler.Dispatch(message, from);
            }
        }

        private void OnClosed(TcpLink link)
        {
            foreach (var pair in openedLinks)
            {
                if (pair.Value == link)
                {
                    openedLinks.Remove(pair.Key);
                    nextAttempt[pair.Key] = Time.realtimeSinceStartup + ConnectInterval;
                    return;
                }
            }
            if (acceptedLinks.TryGetValue(link, out var node))
            {
                acceptedLinks.Remove(link);
                nodes.Remove(node);
                SyncIdentity.OnNodeLeft(this, node.NodeID);
            }
        }

        protected override void OnDestroy()
        {
            StopNetworking();
            base.OnDestroy();
        }
    }
}
