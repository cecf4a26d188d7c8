using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// A NetServer over UDP, listening once its Start has run. A client is connected from its
    /// first Hello, which is answered with Welcome (as is every repeated one), until it says Bye.
    /// Datagrams are read in Update, so the events are raised on the frame loop.
    /// </summary>
    public class UDPServer : NetServer
    {
        /// <summary>
        /// True: BroadcastAsync sends before it returns. False: it copies the bytes and sends them
        /// in the next Update.
        /// </summary>
        public bool WaitForSentMessage = false;

        Socket m_Socket;
        UDPMessenger m_Messenger;
        readonly List<UDPConnection> m_Connections = new List<UDPConnection>();
        readonly List<byte[]> m_PendingBroadcasts = new List<byte[]>();

        public override bool IsServerRunning { get { return m_Socket != null; } }
        public override int ConnectionCount { get { return m_Connections.Count; } }

        void Start()
        {
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_Socket.Bind(new IPEndPoint(IPAddress.Any, Port));
            m_Messenger = new UDPMessenger(m_Socket);
        }

        void Update()
        {
            foreach (var message in m_PendingBroadcasts)
                Broadcast(message, message.Length);
            m_PendingBroadcasts.Clear();

            var packets = new List<NetworkDataPacket>();
            m_Messenger.Receive(OnControl, sender => Find(sender) != null, packets);
            if (packets.Count > 0)
                RaiseFlushData(packets);
        }

        void OnDestroy()
        {
            if (m_Socket != null)
            {
                m_Socket.Close();
                m_Socket = null;
            }
            m_Connections.Clear();
        }

        void OnControl(byte kind, IPEndPoint sender)
        {
            var connection = Find(sender);
            if (kind == UDPMessenger.Hello)
            {
                m_Messenger.SendControl(UDPMessenger.Welcome, sender);
                if (connection == null)
                {
                    connection = new UDPConnection(sender, Time.realtimeSinceStartup, this);
                    m_Connections.Add(connection);
                    RaiseServerConnected(connection);
                }
            }
            else if (kind == UDPMessenger.Bye && connection != null)
            {
                m_Connections.Remove(connection);
            }
        }

        UDPConnection Find(IPEndPoint endPoint)
        {
            return m_Connections.Find(c => c.ipEndpoint.Equals(endPoint));
        }

        public override void SendTo(I_Connection connection, byte[] data, int offset, int length)
        {
            m_Messenger.Send(data, offset, length, connection.ipEndpoint);
        }

        public override void BroadcastAsync(byte[] data, int length)
        {
            if (WaitForSentMessage)
            {
                Broadcast(data, length);
            }
            else
            {
                var copy = new byte[length];
                Array.Copy(data, copy, length);
                m_PendingBroadcasts.Add(copy);
            }
        }

        void Broadcast(byte[] data, int length)
        {
            foreach (var connection in m_Connections)
                m_Messenger.Send(data, 0, length, connection.ipEndpoint);
        }
    }
}
