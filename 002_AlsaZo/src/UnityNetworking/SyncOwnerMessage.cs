namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// A node claims (OwnerID its NodeID) or gives back (OwnerID 0) a synced object.
    /// </summary>
    [Message(2)]
    class SyncOwnerMessage : TiNetMessage
    {
        public int NetworkID;
        public int OwnerID;

        public override void OnDeserialize()
        {
            NetworkID = ReadInt();
            OwnerID = ReadInt();
        }

        public override void OnSerialize()
        {
            WriteInt(NetworkID);
            WriteInt(OwnerID);
        }
    }
}
