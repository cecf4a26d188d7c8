using System;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// The first frame on a link: it introduces the node that opened the link.
    /// </summary>
    [Message(1)]
    class TiNetNodeMessage : TiNetMessage
    {
        public int NodeID;
        public string NodeName;
        public string CustomTag;
        public DateTime NodeStartTime;

        public override void OnDeserialize()
        {
            NodeID = ReadInt();
            NodeName = ReadString();
            CustomTag = ReadString();
            NodeStartTime = new DateTime(ReadLong());
        }

        public override void OnSerialize()
        {
            WriteInt(NodeID);
            WriteString(NodeName);
            WriteString(CustomTag);
            WriteLong(NodeStartTime.Ticks);
        }
    }
}
