/*
 * A slice of a byte buffer, given by offset and length, with a processing flag.
 */
namespace AlsaZo.UnityNetworking
{
    struct TcpDataPacket
    {
        public bool ProcessFlag;
        public byte[] Data;
        public int offset;
        public int length;
    }
}
