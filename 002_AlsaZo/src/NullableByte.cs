/*
 * Byte form of NullableValueType, marked serializable, with implicit conversions so a byte or an
 * int can be assigned directly; the int conversion casts to byte first.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [Serializable]
    public class NullableByte : NullableValueType<byte>
    {
        public NullableByte()
        {
        }
    
        public NullableByte(byte value) : base(value)
        {
        }
    
        public NullableByte(byte? value) : base(value)
        {
        }
    
        public static implicit operator NullableByte(byte value)
        {
            return new NullableByte(value);
        }
    
        public static implicit operator NullableByte(int value)
        {
            return new NullableByte((byte)value);
        }
    }
}
