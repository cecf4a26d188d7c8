using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TinyNetworking
{
    /// <summary>
    /// One TCP connection carrying frames, each a 4-byte length and then its bytes. Once started it
    /// reads on a thread of its own, handing over each whole frame and, when the link closes, null.
    /// </summary>
    public class TcpLink
    {
        readonly TcpClient m_Client;
        readonly NetworkStream m_Stream;

        public IPEndPoint RemoteEndPoint { get; }

        internal TcpLink(TcpClient client)
        {
            m_Client = client;
            m_Client.NoDelay = true;
            m_Stream = client.GetStream();
            RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
        }

        internal void Start(Action<TcpLink, byte[]> onFrame)
        {
            new Thread(() => ReadLoop(onFrame)) { IsBackground = true, Name = "TcpLink " + RemoteEndPoint }.Start();
        }

        /// <summary>
        /// Writes one frame before returning. A failed write closes the link.
        /// </summary>
        public void Send(byte[] frame)
        {
            var bytes = new byte[frame.Length + 4];
            BitConverter.GetBytes(frame.Length).CopyTo(bytes, 0);
            frame.CopyTo(bytes, 4);
            try
            {
                m_Stream.Write(bytes, 0, bytes.Length);
            }
            catch (IOException)
            {
                Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Close()
        {
            m_Client.Close();
        }

        void ReadLoop(Action<TcpLink, byte[]> onFrame)
        {
            var header = new byte[4];
            try
            {
                while (ReadFully(header))
                {
                    var frame = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadFully(frame))
                    {
                        break;
                    }
                    onFrame(this, frame);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            m_Client.Close();
            onFrame(this, null);
        }

        bool ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = m_Stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
