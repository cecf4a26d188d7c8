/*
 * Network message holding a name and a packet index, which are written as a string followed by an
 * unsigned short.
 */
namespace AlsaZo.UnityNetworking
{
    [Message(6)]
    class Ack_TransformDataMessage : TiNetMessage
    {
        public string name;
        public ushort packetIndex;

        public override void OnDeserialize()
        {
            // The read order must match the write order in OnSerialize, or the fields are misread.
            name = ReadString();
            packetIndex = ReadUShort();
        }

        public override void OnSerialize()
        {
            WriteString(name);
            WriteUShort(packetIndex);
        }
    }
}
