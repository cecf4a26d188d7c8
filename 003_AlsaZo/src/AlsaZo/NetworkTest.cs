/*
 * Logs the machine's IP addresses. When TestNetworkOnStart is set, Start waits TestDelay through
 * WaitForGameTime. It then logs each address DNS returns for the local host name, followed by the
 * local address a UDP socket takes when connected to ProbeAddress. Both steps can also be run on
 * their own.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace AlsaZo
{
    public class NetworkTest : MonoBehaviour
    {
        public bool TestNetworkOnStart;
        public float TestDelay = 1.0f;
        /// <summary>
        /// The address the UDP socket connects to, to learn the local interface (no packet is sent).
        /// </summary>
        public string ProbeAddress = "8.8.8.8";

        public async void Start()
        {
            if (!TestNetworkOnStart)
            {
                return;
            }

            await new Asyncoroutine.WaitForGameTime(TestDelay);
            PrintAllIPs();
            testLocalO();
        }
        public void PrintAllIPs()
        {
            try
            {
                IPHostEntry host = null;
                host = Dns.GetHostEntry(Dns.GetHostName());
                int addressCount = host.AddressList.Length;
                for (int idx = 0; idx < addressCount; ++idx)
                {
                    IPAddress ipAddress = host.AddressList[idx];
                    // IPAddress.ScopeId throws a SocketException for IPv4 addresses. For those,
                    // the catch logs the exception and then logs the line again without the scope
                    // ID.
                    try
                    {
                        Debug.LogFormat("IP address famility: {0}, scope ID: {1}, name: {2}", ipAddress.AddressFamily, ipAddress.ScopeId, ipAddress.ToString());
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                        Debug.LogFormat("IP address famility: {0}, name: {1}", ipAddress.AddressFamily, ipAddress.ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                // A failed host lookup is logged and ends the method before any address is
                // printed.
                Debug.LogException(exp);
                return;
            }
        }

        [InspectFunction]
        public void testLocalO()
        {
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
            {
                socket.Connect(ProbeAddress, 65530);
                // After Connect, a datagram socket's LocalEndPoint holds the address of the
                // interface the OS would route through.
                var endPoint = socket.LocalEndPoint as IPEndPoint;
                var localIP = endPoint.Address;
                Debug.Log(localIP.ToString());
            }
        }
    }
}
