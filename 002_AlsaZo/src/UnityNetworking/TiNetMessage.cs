using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlsaZo.UnityNetworking
{
    /// <summary>
    /// Base of a message. A subclass carries [Message(code)], writes its fields in OnSerialize and
    /// reads them back in the same order in OnDeserialize. On the wire a message is its code
    /// (2 bytes) followed by what OnSerialize wrote.
    /// </summary>
    public abstract class TiNetMessage
    {
        static Dictionary<short, Type> s_Types;

        BinaryWriter m_Writer;
        BinaryReader m_Reader;

        internal short Code { get; private set; }

        public abstract void OnSerialize();

        public abstract void OnDeserialize();

        protected void WriteString(string value) { m_Writer.Write(value); }
        protected string ReadString() { return m_Reader.ReadString(); }
        protected void WriteUShort(ushort value) { m_Writer.Write(value); }
        protected ushort ReadUShort() { return m_Reader.ReadUInt16(); }
        protected void WriteInt(int value) { m_Writer.Write(value); }
        protected int ReadInt() { return m_Reader.ReadInt32(); }
        protected void WriteLong(long value) { m_Writer.Write(value); }
        protected long ReadLong() { return m_Reader.ReadInt64(); }
        protected void WriteFloat(float value) { m_Writer.Write(value); }
        protected float ReadFloat() { return m_Reader.ReadSingle(); }

        /// <summary>
        /// Writes the count, then count bytes of buffer from offset.
        /// </summary>
        protected void WriteBytes(byte[] buffer, int offset, int count)
        {
            m_Writer.Write(count);
            m_Writer.Write(buffer, offset, count);
        }

        /// <summary>
        /// Reads bytes written by WriteBytes into the start of buffer and returns their count.
        /// </summary>
        protected int ReadBytes(byte[] buffer)
        {
            int count = m_Reader.ReadInt32();
            m_Reader.Read(buffer, 0, count);
            return count;
        }

        internal byte[] Serialize()
        {
            var stream = new MemoryStream();
            using (m_Writer = new BinaryWriter(stream))
            {
                m_Writer.Write(GetType().GetCustomAttribute<MessageAttribute>().Code);
                OnSerialize();
            }
            m_Writer = null;
            return stream.ToArray();
        }

        /// <summary>
        /// The message a frame holds, or null when its code names no message class.
        /// </summary>
        internal static TiNetMessage Deserialize(byte[] frame)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<short, Type>();
                foreach (var type in TiNetUtility.ProjectTypes())
                {
                    var attribute = type.GetCustomAttribute<MessageAttribute>();
                    if (attribute != null && !type.IsAbstract && typeof(TiNetMessage).IsAssignableFrom(type))
                    {
                        s_Types[attribute.Code] = type;
                    }
                }
            }
            using (var reader = new BinaryReader(new MemoryStream(frame)))
            {
                short code = reader.ReadInt16();
                if (!s_Types.TryGetValue(code, out var type))
                {
                    return null;
                }
                var message = (TiNetMessage)Activator.CreateInstance(type, true);
                message.Code = code;
                message.m_Reader = reader;
                message.OnDeserialize();
                message.m_Reader = null;
                return message;
            }
        }
    }
}
