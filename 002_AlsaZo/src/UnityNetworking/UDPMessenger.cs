using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// The datagrams UDPServer and NetClient exchange over one socket. A control datagram is its
    /// kind byte alone. A message is cut into fragments of at most kFragmentSize bytes, each led by
    /// the kind (1), message id (4), fragment index (2) and fragment count (2); the receiver passes
    /// the message on once it has all of them.
    /// </summary>
    internal class UDPMessenger
    {
        public const byte Hello = 1, Welcome = 2, Bye = 3, Data = 4;
        const int kHeaderSize = 9;
        const int kFragmentSize = 1400;

        readonly Socket m_Socket;
        readonly byte[] m_SendBuffer = new byte[kHeaderSize + kFragmentSize];
        readonly byte[] m_ReceiveBuffer = new byte[65536];
        /// <summary>
        /// Per sender, the fragments of the message being received; a fragment of a newer message
        /// drops an unfinished one.
        /// </summary>
        readonly Dictionary<IPEndPoint, KeyValuePair<int, byte[][]>> m_Partial = new Dictionary<IPEndPoint, KeyValuePair<int, byte[][]>>();
        int m_MessageId;

        public UDPMessenger(Socket socket)
        {
            m_Socket = socket;
        }

        public void SendControl(byte kind, EndPoint to)
        {
            m_SendBuffer[0] = kind;
            m_Socket.SendTo(m_SendBuffer, 0, 1, SocketFlags.None, to);
        }

        public void Send(byte[] data, int offset, int length, EndPoint to)
        {
            int count = Math.Max(1, (length + kFragmentSize - 1) / kFragmentSize);
            m_MessageId++;
            m_SendBuffer[0] = Data;
            PEUtils.WriteInt(m_MessageId, m_SendBuffer, 1);
            m_SendBuffer[7] = (byte)count;
            m_SendBuffer[8] = (byte)(count >> 8);
            for (int i = 0; i < count; i++)
            {
                int size = Math.Min(kFragmentSize, length - i * kFragmentSize);
                m_SendBuffer[5] = (byte)i;
                m_SendBuffer[6] = (byte)(i >> 8);
                Array.Copy(data, offset + i * kFragmentSize, m_SendBuffer, kHeaderSize, size);
                m_Socket.SendTo(m_SendBuffer, 0, kHeaderSize + size, SocketFlags.None, to);
            }
        }

        /// <summary>
        /// Reads every datagram waiting on the socket without blocking. Control kinds go to
        /// onControl; each whole message from a sender that accept lets through is added to packets.
        /// </summary>
        public void Receive(Action<byte, IPEndPoint> onControl, Func<IPEndPoint, bool> accept, List<NetworkDataPacket> packets)
        {
            while (m_Socket.Poll(0, SelectMode.SelectRead))
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length = m_Socket.ReceiveFrom(m_ReceiveBuffer, ref from);
                var sender = (IPEndPoint)from;
                if (length == 0)
                    continue;
                if (m_ReceiveBuffer[0] != Data)
                {
                    onControl(m_ReceiveBuffer[0], sender);
                    continue;
                }
                if (length < kHeaderSize || !accept(sender))
                    continue;

                int id = PEUtils.ReadInt(m_ReceiveBuffer, 1);
                int index = m_ReceiveBuffer[5] | (m_ReceiveBuffer[6] << 8);
                KeyValuePair<int, byte[][]> partial;
                if (!m_Partial.TryGetValue(sender, out partial) || partial.Key != id)
                {
                    partial = new KeyValuePair<int, byte[][]>(id, new byte[m_ReceiveBuffer[7] | (m_ReceiveBuffer[8] << 8)][]);
                    m_Partial[sender] = partial;
                }
                var fragments = partial.Value;
                if (index >= fragments.Length)
                    continue;
                fragments[index] = new byte[length - kHeaderSize];
                Array.Copy(m_ReceiveBuffer, kHeaderSize, fragments[index], 0, fragments[index].Length);
                if (Array.IndexOf(fragments, null) >= 0)
                    continue;

                m_Partial.Remove(sender);
                int total = 0;
                foreach (var fragment in fragments)
                    total += fragment.Length;
                var data = new byte[total];
                total = 0;
                foreach (var fragment in fragments)
                {
                    Array.Copy(fragment, 0, data, total, fragment.Length);
                    total += fragment.Length;
                }
                packets.Add(new NetworkDataPacket { PeerAddress = sender.Address.ToString(), PeerPort = sender.Port, Data = data, endPoint = sender });
            }
        }
    }
}
