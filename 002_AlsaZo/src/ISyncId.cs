/*
 * Contract for an object that carries a sync id, an owner flag and its GameObject.
 */
using UnityEngine;

namespace AlsaZo
{
    public interface ISyncId
    {
        int SyncID { get; set; }
        bool IsOwner { get; set; }
        GameObject targetGameObject { get; }
    }
}
