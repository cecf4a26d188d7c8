/*
 * A network node's identity: whether it is local, its address, name, id, custom tag and start
 * time, plus settable user data.
 */
using System;
using System.Net;

namespace AlsaZo.UnityNetworking
{
    public interface I_TiNetNode
    {
        bool IsLocalNode { get; }
        IPAddress Address { get; }
        string NodeName { get; }
        int NodeID { get; }
        string CustomTag { get; }
        DateTime NodeStartTime { get; }
        object UserData { get; set; }
    }
}
