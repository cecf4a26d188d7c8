using System;
using System.Net;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// A node as one TiNet knows it: itself, or a peer as its introduction told.
    /// </summary>
    internal class TiNetNode : I_TiNetNode
    {
        public bool IsLocalNode { get; set; }
        public IPAddress Address { get; set; }
        public string NodeName { get; set; }
        public int NodeID { get; set; }
        public string CustomTag { get; set; }
        public DateTime NodeStartTime { get; set; }
        public object UserData { get; set; }
    }
}
