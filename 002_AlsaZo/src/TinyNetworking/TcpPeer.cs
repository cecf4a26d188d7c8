using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TinyNetworking
{
    /// <summary>
    /// The sockets of one node: a listener on its own endpoint and the links it accepts or opens.
    /// Every link's frames go to onFrame on that link's thread. Close closes them all.
    /// </summary>
    public class TcpPeer
    {
        readonly TcpListener m_Listener;
        readonly Action<TcpLink, byte[]> m_OnFrame;
        readonly List<TcpLink> m_Links = new List<TcpLink>();
        bool m_Closed;

        /// <summary>
        /// Listens at once; throws when the endpoint is taken.
        /// </summary>
        public TcpPeer(IPEndPoint endPoint, Action<TcpLink, byte[]> onFrame)
        {
            m_OnFrame = onFrame;
            m_Listener = new TcpListener(endPoint);
            m_Listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "TcpPeer " + endPoint }.Start();
        }

        /// <summary>
        /// Opens a link on the thread pool. onDone gets it, or null when the endpoint can't be
        /// reached, before any of the link's frames are handed over.
        /// </summary>
        public void Connect(IPEndPoint endPoint, Action<TcpLink> onDone)
        {
            Task.Run(() =>
            {
                var client = new TcpClient(endPoint.AddressFamily);
                try
                {
                    client.Connect(endPoint);
                }
                catch (SocketException)
                {
                    client.Close();
                    onDone(null);
                    return;
                }
                var link = Add(client);
                onDone(link);
                link?.Start(OnFrame);
            });
        }

        public void Close()
        {
            m_Listener.Stop();
            lock (m_Links)
            {
                m_Closed = true;
                foreach (var link in m_Links)
                {
                    link.Close();
                }
                m_Links.Clear();
            }
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    Add(m_Listener.AcceptTcpClient())?.Start(OnFrame);
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // stopped before the loop first waited
            }
        }

        TcpLink Add(TcpClient client)
        {
            lock (m_Links)
            {
                if (m_Closed)
                {
                    client.Close();
                    return null;
                }
                var link = new TcpLink(client);
                m_Links.Add(link);
                return link;
            }
        }

        void OnFrame(TcpLink link, byte[] frame)
        {
            if (frame == null)
            {
                lock (m_Links)
                {
                    m_Links.Remove(link);
                }
            }
            m_OnFrame(link, frame);
        }
    }
}
