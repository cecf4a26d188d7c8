using System.Net;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// A client of a UDPServer, known by the endpoint its Hello came from.
    /// </summary>
    internal class UDPConnection : I_Connection
    {
        public UDPConnection(IPEndPoint endPoint, float connectionTime, Object server)
        {
            ipEndpoint = endPoint;
            ConnectionTime = connectionTime;
            UnityObject = server;
        }

        public IPEndPoint ipEndpoint { get; private set; }
        public float ConnectionTime { get; private set; }
        public Object UnityObject { get; private set; }
    }
}
