/*
 * Broadcasts a reset of every SyncIdentity entity that has no owner and handles that broadcast on
 * receipt. The sender collects the NetworkIDs of unowned entities into a SyncResetMessage and
 * sends it reliably to all nodes. The receiver, registered for message id 20, resets the
 * ExpComponent pose of each listed entity and then raises OnResetMessageEvent once.
 */
using System.Collections.Generic;
using UnityEngine;
using AlsaZo.UnityNetworking;

namespace AlsaZo.SciExp
{
    public class SyncReset : TiNetMessageHandler
    {
        public static event System.Action OnResetMessageEvent;
        public static void SendResetMessage()
        {
            var msg = TiNetUtility.GetMessage<SyncResetMessage>();
            msg.ResetID = new List<int>();

            foreach(var item in SyncIdentity.Entities)
            {
                // Owned entities are skipped, so objects that someone currently holds keep their
                // pose.
                if(item.HasNoOwner)
                {
                    msg.ResetID.Add(item.NetworkID);
                    Debug.LogFormat("Add sync message to ID: {0}", item.NetworkID);
                }
            }

            TiNetUtility.SendToAllReliable(msg);
        }

        [TiNetMessageCallback((short)20)]
        private static void OnResetMessage(TiNetMessage message, I_TiNetNode node)
        {
            var msg = (SyncResetMessage)message;
            Debug.LogFormat("On reset message from node: {0}, total reset IDs : {1}", node.NodeID, msg.ResetID.Count);
            SyncIdentity sync_marker;
            foreach(var id in msg.ResetID)
            {
                if(SyncIdentity.Get(id,out sync_marker))
                {
                    // IDs with no SyncIdentity here, or targets with no ExpComponent, are skipped
                    // without error.
                    sync_marker.TargetGameObject.GetComponent<ExpComponent>()?.ResetComponentPose();
                }

                // Passing the GameObject as the log context lets the Unity console highlight the
                // object being reset.
                Debug.LogFormat(sync_marker != null ? sync_marker.gameObject : null, "Reseting : {0} / {1}", id, sync_marker != null ? sync_marker.name : "Null");
            }
            // Raised once after the whole list, even if it was empty.
            OnResetMessageEvent?.Invoke();
        }
    }
}
