/*
 * Carries raw bytes as TinyNetworking message 3: serializing writes buffer's first length bytes,
 * and deserializing reads into buffer and stores ReadBytes' result as length.
 */
using TinyNetworking;

namespace AlsaZo.UnityNetworking {

    [Message(3)]
    class SimpleBytesMessage : TiNetMessage {
        public int length;
        public byte[] buffer = new byte[1024];

        public SimpleBytesMessage() { }

        public override void OnDeserialize() {
            length = ReadBytes(buffer);
        }

        public override void OnSerialize() {
            WriteBytes(buffer, 0, length);
        }

    }
}
