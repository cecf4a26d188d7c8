using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// Connects over UDP to the UDPServer at ServerAddress:ServerPort once its Start has run: it
    /// says Hello every kHelloInterval seconds until the server's Welcome comes, and Bye when it is
    /// destroyed. Datagrams are read in Update, so OnFlushData is raised on the frame loop; only the
    /// server's messages are taken.
    /// </summary>
    public class NetClient : MonoBehaviour
    {
        const float kHelloInterval = 0.5f;

        [SerializeField] private string m_ServerAddress = "127.0.0.1";
        [SerializeField] private int m_ServerPort = 7777;

        /// <summary>
        /// Raised with the messages that arrived since the last flush, one packet per message.
        /// </summary>
        public event Action<IEnumerable<NetworkDataPacket>> OnFlushData;

        Socket m_Socket;
        UDPMessenger m_Messenger;
        IPEndPoint m_Server;
        float m_LastHelloTime = float.MinValue;

        public string ServerAddress { get => m_ServerAddress; set => m_ServerAddress = value; }
        public int ServerPort { get => m_ServerPort; set => m_ServerPort = value; }
        public bool IsClientConnected { get; private set; }

        void Start()
        {
            m_Server = new IPEndPoint(IPAddress.Parse(m_ServerAddress), m_ServerPort);
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_Socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            m_Messenger = new UDPMessenger(m_Socket);
        }

        void Update()
        {
            if (!IsClientConnected && Time.realtimeSinceStartup - m_LastHelloTime >= kHelloInterval)
            {
                m_LastHelloTime = Time.realtimeSinceStartup;
                m_Messenger.SendControl(UDPMessenger.Hello, m_Server);
            }

            var packets = new List<NetworkDataPacket>();
            m_Messenger.Receive(OnControl, sender => sender.Equals(m_Server), packets);
            if (packets.Count > 0)
                OnFlushData?.Invoke(packets);
        }

        void OnDestroy()
        {
            if (m_Socket == null)
                return;
            if (IsClientConnected)
                m_Messenger.SendControl(UDPMessenger.Bye, m_Server);
            m_Socket.Close();
            m_Socket = null;
            IsClientConnected = false;
        }

        void OnControl(byte kind, IPEndPoint sender)
        {
            if (kind == UDPMessenger.Welcome && sender.Equals(m_Server))
                IsClientConnected = true;
        }

        public void Send(byte[] data)
        {
            m_Messenger.Send(data, 0, data.Length, m_Server);
        }
    }
}
