/*
 * A connection's IP endpoint, its connection time and an associated Unity object.
 */
using System.Net;
using UnityEngine;

namespace AlsaZo.UnityNetworking
{
    public interface I_Connection
    {
        IPEndPoint ipEndpoint { get; }
        float ConnectionTime { get; }
        Object UnityObject { get; }
    }
}
