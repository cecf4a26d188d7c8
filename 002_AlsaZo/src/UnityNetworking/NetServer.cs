using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// Base of a server that clients connect to on Port. Subclasses raise OnServerConnected and
    /// OnFlushData on the frame loop.
    /// </summary>
    public abstract class NetServer : MonoBehaviour
    {
        [SerializeField] private int m_Port = 7777;

        public event Action<I_Connection> OnServerConnected;
        /// <summary>
        /// Raised with the messages that arrived since the last flush, one packet per message.
        /// </summary>
        public event Action<IEnumerable<NetworkDataPacket>> OnFlushData;

        public int Port { get => m_Port; set => m_Port = value; }

        public abstract bool IsServerRunning { get; }
        public abstract int ConnectionCount { get; }

        public abstract void SendTo(I_Connection connection, byte[] data, int offset, int length);

        /// <summary>
        /// Sends the first length bytes of data to every connection. The caller may reuse data as
        /// soon as this returns.
        /// </summary>
        public abstract void BroadcastAsync(byte[] data, int length);

        protected void RaiseServerConnected(I_Connection connection)
        {
            OnServerConnected?.Invoke(connection);
        }

        protected void RaiseFlushData(IEnumerable<NetworkDataPacket> packets)
        {
            OnFlushData?.Invoke(packets);
        }
    }
}
