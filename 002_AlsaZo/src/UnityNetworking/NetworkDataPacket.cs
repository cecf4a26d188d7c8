/*
 * Payload bytes tagged with a peer address and port, plus an internal IPEndPoint.
 */
using System.Net;

namespace AlsaZo.UnityNetworking
{
    public struct NetworkDataPacket
    {
        public string PeerAddress;
        public int PeerPort;
        public byte[] Data;
        internal IPEndPoint endPoint;
    }
}
