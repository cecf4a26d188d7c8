/*
 * Keeps networked objects in step between a server and its clients. On the server side,
 * FixedUpdate regularly packs the state of owned PESync scripts into one sync message and
 * broadcasts it. It also broadcasts spawn and unspawn messages for objects queued through the
 * spawn and unspawn methods. On the client side, incoming packets are sorted by their five-byte
 * header: every spawn and unspawn packet is handled, but only the newest sync packet in a flush is
 * applied. A client can send the force-dirty header so the next sync is serialized with initState
 * true, and a newly connected client is sent a full-state sync straight away.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;

using AlsaZo.UnityNetworking;


namespace AlsaZo 
{
	public class PESyncManager : SingletonMonobehaviour<PESyncManager>
	{
        /// <summary>
        /// Each message kind opens with one of these five-byte headers; receivers compare the first
        /// bytes of a packet against them to route it.
        /// </summary>
        public readonly static byte[] SyncHeaderBuffer = { 0x30, 0x01, 0xF3, 0xAF, 0xDD };
        public readonly static byte[] SpawnHeaderBuffer = { 0x77, 0x19, 0xB1, 0xA0, 0xC1 };
        public readonly static byte[] UnspawnHeaderBuffer = { 0x71, 0x88, 0x62, 0xAA, 0x1F };
        public readonly static byte[] ForceDirtyFlag = { 0x11, 0x0B, 0xB2, 0xCC, 0xC1 };

        /// <summary>
        /// Spawn record as the client reads it: prefab id, sync id and mask (4 bytes each),
        /// position 12, rotation 16, scale 12, for 52 bytes in all.
        /// </summary>
        private const int SpawnRecordLength = 4 + 4 + 4 + 12 + 16 + 12;

        [SerializeField] private NetServer m_netServer;
        [SerializeField] private NetClient m_netClient;
        [SerializeField] private PESyncPrefabDatabase m_prefabDatabase;

        public static event Action<GameObject> OnSpawnDynamic;
        public static event Action<GameObject> OnUnspawnDynamic;

        /// <summary>
        /// Reused for every sync message; PrepareSyncBuffer replaces it with a larger array when
        /// the owned scripts need more room.
        /// </summary>
        [NonSerialized] private byte[] SyncBuffer = new byte[102400];
        /// <summary>
        /// Interval in seconds between sync broadcasts, measured against Time.realtimeSinceStartup
        /// in FixedUpdate.
        /// </summary>
        [SerializeField][MinValue(0.02f)]private float m_SyncInterval = 0.1f;

        /// <summary>
        /// Starting sizes only; PrepareSpawnBuffer and PrepareUnspawnBuffer grow these when a queue
        /// needs more room.
        /// </summary>
        [NonSerialized] private byte[] SpawnBuffer = new byte[5120];
        [NonSerialized] private byte[] UnSpawnBuffer = new byte[3072];

        
        private float m_PreviousSyncTime = 0;

        /// <summary>
        /// Set by a client's force-dirty packet and cleared after the next sync pass in FixedUpdate
        /// uses it.
        /// </summary>
        private bool isClientRequireForceDirty=false;

        /// <summary>
        /// DynamicInstances holds objects spawned on this side through SpawnPrefab or
        /// SpawnInstance. UnSpawnInstance holds those waiting to be announced as removed.
        /// </summary>
        List<GameObject> DynamicInstances = new List<GameObject>();
        List<GameObject> UnSpawnInstance = new List<GameObject>();

        /// <summary>
        /// DynamicSpawned holds objects this side created from received spawn messages. The other
        /// list holds locally spawned objects still waiting for their spawn broadcast.
        /// </summary>
        List<GameObject> DynamicSpawned = new List<GameObject>();
        List<GameObject> DynamicInstancesForNetworkSpawning = new List<GameObject>();

        /// <summary>
        /// OnPreSendSyncData runs after a script is written into the outgoing buffer;
        /// OnPostSentSyncData runs after a received record is deserialized. Exceptions from either
        /// are logged and the loop continues.
        /// </summary>
        public static Action<PESync> OnPreSendSyncData = null;
        public static Action<PESync> OnPostSentSyncData = null;

        public NetServer NetServer { get => m_netServer; set => m_netServer = value; }
        public NetClient NetClient { get => m_netClient; set => m_netClient = value; }
        public float SyncInterval { get => m_SyncInterval; set => m_SyncInterval = value; }
        public PESyncPrefabDatabase PrefabDatabase { get => m_prefabDatabase; set => m_prefabDatabase = value; }

        // Use this for initialization
        void Start()
        {
            // The flag is only set when the server is a UDPServer; other server types are left as
            // they are.
            if(m_netServer is UDPServer) 
                (m_netServer as UDPServer).WaitForSentMessage = true;
            // Handlers are added here and removed in OnDestroy, so both net components must be
            // assigned before Start runs.
            m_netServer.OnServerConnected+=onServerConnected;
            m_netServer.OnFlushData+=onServerFlushData;
            m_netClient.OnFlushData+=onClientFlushData;
        }

        /// <summary>
        /// Server-side packets are only checked for the force-dirty header. Several such packets in
        /// one flush still set the flag just once.
        /// </summary>
        void onServerFlushData(IEnumerable<NetworkDataPacket> packets)
        {
            foreach (var packet in packets)
            {
                // Both headers are five bytes long, so this comparison covers the whole flag.
                bool checkDirty = PEUtils.CompareArray<byte>(packet.Data, 0, ForceDirtyFlag, 0, SyncHeaderBuffer.Length);
                if (checkDirty)
                {
                    this.isClientRequireForceDirty = true;
                    continue;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            m_netServer.OnServerConnected-=onServerConnected;
            m_netServer.OnFlushData-=onServerFlushData;
            m_netClient.OnFlushData-=onClientFlushData;
        }

        /// <summary>
        /// Spawn and unspawn packets are handled at once in arrival order. Among sync packets, only
        /// the one with the highest send time is kept, and a later packet wins a tie because of
        /// &gt;=. That packet is applied after the loop, so spawns in the same flush exist before
        /// its records are matched.
        /// </summary>
        void onClientFlushData(IEnumerable<NetworkDataPacket> packets)
        {
            try
            {
                NetworkDataPacket lastestsync=default(NetworkDataPacket);
                // float.MinValue lets the first sync packet win the first comparison.
                float time=float.MinValue;
                
                bool anyPacket = false;

                foreach (var packet in packets)
                {
                    bool isSync = PEUtils.CompareArray<byte>(packet.Data, 0, SyncHeaderBuffer, 0, SyncHeaderBuffer.Length);

                    if (isSync)
                    {
                        float t = PEUtils.ReadFloat(packet.Data, SyncHeaderBuffer.Length);
                        if (t >= time)
                        {
                            time = t;
                            lastestsync = packet;
                        }
                        anyPacket=true;
                        continue;
                    }

                    bool isSpawn = PEUtils.CompareArray<byte>(packet.Data, 0, SpawnHeaderBuffer, 0, SpawnHeaderBuffer.Length);

                    if (isSpawn)
                    {
                        OnClientNetworkInstantiation(packet);
                        continue;
                    }

                    bool isUnspawn = PEUtils.CompareArray<byte>(packet.Data, 0, UnspawnHeaderBuffer, 0, UnspawnHeaderBuffer.Length);

                    if (isUnspawn)
                    {
                        OnClientUnspawn(packet);
                        continue;
                    }
                }

                if (anyPacket)
                {
                    OnClientSync(lastestsync);
                }
            }
            catch (System.Exception e)
            {
                // An exception stops processing of the remaining packets in this flush, and it is
                // logged rather than rethrown.
                Debug.LogException(e);
            }
        }
        /// <summary>
        /// Sends a full-state sync with initState true to the new connection only, and only if at
        /// least one script produced data.
        /// </summary>
        void onServerConnected(I_Connection iConnection)
        {
            int length;
            int syncCount;
            PrepareSyncBuffer(true, out length, out syncCount);
            if (syncCount > 0)
            {
                m_netServer.SendTo(iConnection, SyncBuffer ,0, length);
            }
        }

        void OnClientSync(NetworkDataPacket packet)
        {
            try{
                
                // Sync layout: header (5), send time float (4), record count (4), then per record
                // its length (4), a sync id (4) and that script's data; the length steps over the
                // record of an id this side does not have.
                int cursor = PESyncManager.SyncHeaderBuffer.Length+4;

                // This is the record count written by the sender, which is the number of scripts
                // that actually serialized.
                int Count = PEUtils.ReadInt(packet.Data, cursor);
                cursor+=4;
                for (int i = 0; i < Count; i++)
                {
                    // Stops reading once the packet has no room left for another length and id.
                    if (cursor < 0 || cursor + 8 > packet.Data.Length)
                        break;
                    // The record end is taken from the length prefix before the id is read. For
                    // example, a record at cursor 13 with length 20 ends at 13+4+20 = 37.
                    int RecordEnd = cursor + 4 + PEUtils.ReadInt(packet.Data, cursor);
                    cursor+=4;
                    int NetworkObjectId = PEUtils.ReadInt(packet.Data, cursor);
                    var script = PESync.Get(NetworkObjectId);
                    cursor+=4;
                    if (script)
                    {
                        int next = cursor;
                        script.Deserialize(packet.Data, cursor, out next);
                        cursor = next;

                        if(OnPostSentSyncData!=null){
                            try{
                                OnPostSentSyncData(script);
                            }catch(System.Exception e){
                                Debug.LogException(e);
                            }
                        }
                    }
                    // Jumping to RecordEnd, whatever Deserialize consumed, keeps later records
                    // aligned, including when no local script has this id.
                    cursor = RecordEnd;
                }
            }catch(System.Exception e){
                Debug.LogException(e);
            }
        }

        void FixedUpdate()
        {

            // Real time is used, so the sync rate does not follow Time.timeScale.
            if (Time.realtimeSinceStartup - m_PreviousSyncTime >= m_SyncInterval)
            {
                // When no sync is sent, the timer below still restarts, so the next try waits a
                // full interval.
                if (m_netServer.IsServerRunning && m_netServer.ConnectionCount>0 && PESync.OwnerCount>0)
                {
                    int length;
                    int syncCount;
                    PrepareSyncBuffer(this.isClientRequireForceDirty, out length, out syncCount);

                    // The force-dirty request is used once and then cleared, even if nothing was
                    // serialized.
                    if (this.isClientRequireForceDirty)
                    {
                        isClientRequireForceDirty = false;
                    }
                    if (syncCount>0)
                    {
                        m_netServer.BroadcastAsync(SyncBuffer, length);
                    }
                }
                m_PreviousSyncTime = Time.realtimeSinceStartup;
            }

            // Null entries are removed first, so a queue holding only nulls sends nothing.
            if (DynamicInstancesForNetworkSpawning.Count > 0)
                GenericCollectionUtils.ClearNull(DynamicInstancesForNetworkSpawning);

            if (DynamicInstancesForNetworkSpawning.Count > 0)
            {
                if (m_netServer.IsServerRunning && m_netServer.ConnectionCount > 0)
                {
                    int length = PrepareSpawnBuffer();
                    m_netServer.BroadcastAsync(SpawnBuffer, length);
                }

                // Queued objects become owners and the queue is cleared whether or not a broadcast
                // happened, so a spawn queued with no client connected is not sent later.
                foreach (var instance in DynamicInstancesForNetworkSpawning)
                {
                    instance.GetComponent<PESync>().IsOwner = true;
                }

                DynamicInstancesForNetworkSpawning.Clear();
            }

            if (UnSpawnInstance.Count > 0)
            {
                GenericCollectionUtils.ClearNull(UnSpawnInstance);
            }

            if (UnSpawnInstance.Count > 0)
            {
                if (m_netServer.IsServerRunning && m_netServer.ConnectionCount>0)
                {
                    int length = PrepareUnspawnBuffer();
                    Debug.LogFormat("Write unspawn buffer: {0}", length);
                    m_netServer.BroadcastAsync(UnSpawnBuffer, length);
                }

                // After the unspawn broadcast, each object leaves DynamicInstances and its PESync
                // component is passed to PEUtils.Destroy.
                for (int i = 0,cnt = UnSpawnInstance.Count; i < cnt; i++)
                {
                    var go = UnSpawnInstance[i];
                    DynamicInstances.Remove(go);
                    var script = go.GetComponent<PESync>();
                    PEUtils.Destroy(script);
                }
                UnSpawnInstance.Clear();
            }
        }

        /// <summary>
        /// TotalLength tracks the total length and cursor the write position; both advance by the same
        /// amounts. initState is passed to each script's Serialize.
        /// </summary>
        void PrepareSyncBuffer(bool initState, out int Legnth, out int SyncCount)
        {
            // Needs room for every owned script's record and its 4-byte length plus 13 bytes of
            // header, time and count.
            if (SyncBuffer.Length < PESync.SyncBufferLength + PESync.OwnerCount * 4 + 4 + 4 + PESyncManager.SyncHeaderBuffer.Length)
            {
                // The array is replaced only when too small and is never shrunk.
                SyncBuffer = new byte[PESync.SyncBufferLength + PESync.OwnerCount * 4 + 4 + 4 + PESyncManager.SyncHeaderBuffer.Length];
            }

            int TotalLength = 0;

            Array.ConstrainedCopy(PESyncManager.SyncHeaderBuffer, 0, 
                SyncBuffer, 0, PESyncManager.SyncHeaderBuffer.Length);
            TotalLength += PESyncManager.SyncHeaderBuffer.Length;

            // WriteFloat returns the index after the float, so cursor is 13 after this line and
            // the next.
            int cursor = PEUtils.WriteFloat(Time.realtimeSinceStartup, SyncBuffer, PESyncManager.SyncHeaderBuffer.Length);
            TotalLength += 4;

            // OwnerCount is a placeholder here; it is overwritten below with the number of records
            // actually written.
            cursor = PEUtils.WriteInt(PESync.OwnerCount, SyncBuffer, cursor);
            TotalLength += 4;

            SyncCount = 0;

            for (int i = 0; i < PESync.scripts.Count; i++)
            {
                var script = PESync.scripts[i];
                if (script.IsOwner)
                {
                    int Length;
                    int EndIndex;

                    // Serialize writes from cursor+4, leaving room for the length. For example, a
                    // 20-byte record puts its length at 13, its data at 17–36, and moves the
                    // cursor to 37. A false result leaves the cursor unchanged, so the next script
                    // writes over that space.
                    bool serialized = script.Serialize(SyncBuffer, out Length, out EndIndex, cursor + 4, 
                        initState);
                    if (serialized)
                    {
                        PEUtils.WriteInt(Length, SyncBuffer, cursor);
                        cursor += 4 + Length;
						TotalLength += 4 + Length;
                        SyncCount++;
                        if (OnPreSendSyncData != null)
                        {
                            try
                            {
                                OnPreSendSyncData(script);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
            }

            // The count sits at offset 9, just after the header and the time.
            PEUtils.WriteInt(SyncCount, SyncBuffer, PESyncManager.SyncHeaderBuffer.Length + 4);

            Legnth = TotalLength;
        }

        /// <summary>
        /// Writes header, count and one fixed 52-byte record per queued object and returns the
        /// total length. Three objects give 5+4+3*52 = 165 bytes. It throws when the queue is
        /// empty, so FixedUpdate calls it only when entries remain.
        /// </summary>
        int PrepareSpawnBuffer()
        {
            int Count = DynamicInstancesForNetworkSpawning.Count;

            if (Count == 0)
            {
                throw new UnityException("No instances to be instantiated via network.");
            }

            // Grows to hold every queued record.
            if (SpawnBuffer.Length < PESyncManager.SpawnHeaderBuffer.Length + 4 + Count * SpawnRecordLength)
                SpawnBuffer = new byte[PESyncManager.SpawnHeaderBuffer.Length + 4 + Count * SpawnRecordLength];

            Array.ConstrainedCopy(PESyncManager.SpawnHeaderBuffer, 0,
                SpawnBuffer, 0, PESyncManager.SpawnHeaderBuffer.Length);

            int cursor = PESyncManager.SpawnHeaderBuffer.Length;

            cursor = PEUtils.WriteInt(Count, SpawnBuffer, cursor);

            for (int i = 0; i < Count; i++)
            {
                var go = DynamicInstancesForNetworkSpawning[i];
                var PrefabInfo = go.GetComponent<PESyncPrefab>();

                // The client looks up this UniqueID in its prefab database to choose what to
                // instantiate.
                cursor = PEUtils.WriteInt(PrefabInfo.UniqueID,SpawnBuffer, cursor);

                var sync = go.GetComponent<PESync>();

                cursor = PEUtils.WriteInt(sync.SyncID, SpawnBuffer, cursor);
                cursor = PEUtils.WriteInt(sync.SyncMask, SpawnBuffer, cursor);
                cursor = PEUtils.WriteVector3(sync.transform.position, SpawnBuffer, cursor);
                cursor = PEUtils.WriteQuaternion(sync.transform.rotation, SpawnBuffer, cursor);
                cursor = PEUtils.WriteVector3(sync.transform.localScale, SpawnBuffer, cursor);
            }

            return cursor;
        }

        /// <summary>
        /// Writes header, count and each queued object's SyncID. Two objects give 5+4+2*4 = 17
        /// bytes. It throws when the queue is empty.
        /// </summary>
        int PrepareUnspawnBuffer()
        {
            int Count = UnSpawnInstance.Count;

            if (Count == 0)
            {
                throw new UnityException("No instances to be unspawn via network.");
            }
            if (UnSpawnBuffer.Length < PESyncManager.UnspawnHeaderBuffer.Length + 4 + Count * 4)
                UnSpawnBuffer = new byte[PESyncManager.UnspawnHeaderBuffer.Length + 4 + Count * 4];
            Array.ConstrainedCopy(PESyncManager.UnspawnHeaderBuffer, 0,
                UnSpawnBuffer, 0, PESyncManager.UnspawnHeaderBuffer.Length);

            int cursor = PESyncManager.UnspawnHeaderBuffer.Length;
            cursor = PEUtils.WriteInt(Count,UnSpawnBuffer, cursor);

            for (int i = 0; i < Count; i++)
            {
                var go = UnSpawnInstance[i];

                var sync = go.GetComponent<PESync>();
                cursor = PEUtils.WriteInt(sync.SyncID, UnSpawnBuffer, cursor);
            }

            return cursor;
        }

        /// <summary>
        /// Sends only the header, with no body; it does nothing without a manager instance or a
        /// connected client.
        /// </summary>
        [InspectFunction]
        public static void ClientForceDirty()
        {
            if(!SingletonMonobehaviour<PESyncManager>.HasInstance())
            {
                return;
            }
            var client = SingletonMonobehaviour<PESyncManager>.Instance.m_netClient;
            if (client != null && client.IsClientConnected)
            {
                client.Send(ForceDirtyFlag);
            }
        }

        public static bool IsClientConnected()
        {
            // Returns false, rather than failing, when there is no manager instance or no client
            // is assigned.
            return  SingletonMonobehaviour<PESyncManager>.HasInstance() && 
                    SingletonMonobehaviour<PESyncManager>.Instance.m_netClient != null && 
                    SingletonMonobehaviour<PESyncManager>.Instance.m_netClient.IsClientConnected;
        }

        public static int ServerConnectionCount
        {
            get
            {
                // Returns 0 when there is no manager instance or no server is assigned.
                return SingletonMonobehaviour<PESyncManager>.HasInstance() &&
                    SingletonMonobehaviour<PESyncManager>.Instance.m_netServer != null
                    ? SingletonMonobehaviour<PESyncManager>.Instance.m_netServer.ConnectionCount
                    : 0;
            }
        }

        /// <summary>
        /// Logs and returns null if the prefab lacks PESyncPrefab. The new object is marked not
        /// owner until FixedUpdate broadcasts its spawn. The networkId comes from the caller and is
        /// not checked for uniqueness here.
        /// </summary>
        public PESync SpawnPrefab(GameObject prefab, int networkId, Vector3 p, Quaternion q, int syncMask = 11)
        {
            if (!PEUtils.HasComponent<PESyncPrefab>(prefab))
            {
                Debug.LogErrorFormat(prefab, "Prefab : {0} has not PESyncPrefab component .", prefab.name);
                return null;
            }

            var go = prefab.Instantiate(p, q);

            var sync = go.GetOrAddComponent<PESync>();
 
            sync.IsOwner = false;
            sync.SyncID = networkId;
            sync.SyncMask = syncMask;
            sync.targetGameObject = sync.gameObject;

            DynamicInstances.Add(sync.gameObject);
            DynamicInstancesForNetworkSpawning.Add(sync.gameObject);

            return sync;
        }

        /// <summary>
        /// Like SpawnPrefab, but for an existing object. Both the prefab and the instance, from which
        /// the spawn message reads PESyncPrefab, must carry it.
        /// </summary>
        public PESync SpawnInstance(GameObject instance, GameObject prefab, int networkId, int syncMask = 11)
        {
            if (!PEUtils.HasComponent<PESyncPrefab>(prefab) || !PEUtils.HasComponent<PESyncPrefab>(instance))
            {
                Debug.LogErrorFormat(prefab, "Prefab : {0} or its instance has not PESyncPrefab component .", prefab.name);
                return null;
            }

            var sync = instance.GetOrAddComponent<PESync>();
 
            sync.IsOwner = false;
            sync.SyncID = networkId;
            sync.SyncMask = syncMask;
            sync.targetGameObject = sync.gameObject;

            DynamicInstances.Add(sync.gameObject);
            DynamicInstancesForNetworkSpawning.Add(sync.gameObject);

            return sync;
        }

        /// <summary>
        /// Ignores objects not spawned through this manager, and an object already queued is not
        /// added twice.
        /// </summary>
        public void UnspawDynamicSyncInstance(PESync SyncInstance)
        {
            if(!DynamicInstances.Contains(SyncInstance.gameObject)){
                return;
            }
            if (!UnSpawnInstance.Contains(SyncInstance.gameObject))
            {
                UnSpawnInstance.Add(SyncInstance.gameObject);
            }
        }

        /// <summary>
        /// Each record is a fixed 52 bytes, and reading stops when the packet cannot hold another
        /// whole record. An unknown prefab id skips only that record, because the cursor has
        /// already moved past it. A missing database logs an error once per record.
        /// </summary>
        void OnClientNetworkInstantiation(NetworkDataPacket packet)
        {
            byte[] buffer = packet.Data;
            int cursor = PESyncManager.SpawnHeaderBuffer.Length;

            int count = PEUtils.ReadInt(buffer, cursor);
            cursor+=4;
            for (int i = 0; i < count; i++)
            {
                if (cursor + SpawnRecordLength > buffer.Length)
                    break;

                int uniqueID = PEUtils.ReadInt(buffer, cursor);
                cursor+=4;

                int syncid = PEUtils.ReadInt(buffer, cursor);
                cursor+=4;

                int syncmask = PEUtils.ReadInt(buffer, cursor);
                cursor+=4;

                Vector3 p = PEUtils.ReadVector3(buffer,cursor);
                cursor+=12;

                Quaternion q = PEUtils.ReadQuaternion(buffer,cursor);
                cursor+=16;

                Vector3 s = PEUtils.ReadVector3(buffer,cursor);
                cursor+=12;

                if(PrefabDatabase!=null){
                    var target = PrefabDatabase.GetPrefab(uniqueID);
                    if(target==null){
                        continue;
                    }

                    // Scale is applied after Instantiate, since the helper takes only position and
                    // rotation.
                    var go = target.gameObject.Instantiate(p, q);

                    go.transform.localScale = s;
                    var script = go.GetOrAddComponent<PESync>();
                    script.SyncID = syncid;
                    script.SyncMask = syncmask;
					script.targetGameObject = script.gameObject;

                    DynamicSpawned.Add(go);
                    
                    // Subscribers receive the object after its sync id and mask are set, so they
                    // can find it through PESync.Get.
                    OnSpawnDynamic?.Invoke(go);
                    
                }else{
                    Debug.LogError("PESync prefab database not found !");
                }
            }
        }
        /// <summary>
        /// Reads a count of sync ids and removes each matching local PESync. Unknown ids are
        /// skipped, and reading stops when fewer than four bytes remain.
        /// </summary>
        void OnClientUnspawn(NetworkDataPacket packet)
        {
            byte[] buffer = packet.Data;
            int cursor = PESyncManager.UnspawnHeaderBuffer.Length;

            int count = PEUtils.ReadInt(buffer, cursor);
            cursor+=4;
            for (int i = 0; i < count; i++)
            {
                if (cursor + 4 > buffer.Length)
                    break;
                int syncid = PEUtils.ReadInt(buffer, cursor);
                cursor+=4;
                var sync  = PESync.Get(syncid);
                if(sync){
                    // The event fires before PEUtils.Destroy, so handlers still see the object as
                    // it was.
                    OnUnspawnDynamic?.Invoke(sync.gameObject);
                    PEUtils.Destroy(sync);
                }
            }
        }

        /// <summary>
        /// True only for objects spawned on this side through this manager; objects created from
        /// received spawn messages are not counted. Returns false when there is no manager
        /// instance.
        /// </summary>
        public static bool IsDynamic(PESync sync){
            return SingletonMonobehaviour<PESyncManager>.HasInstance()?
                SingletonMonobehaviour<PESyncManager>.Instance.DynamicInstances.Contains(sync.gameObject):false;
        }
    }
}
