using System;

namespace AlsaZo
{
    /// <summary>
    /// A two-byte integer vector.
    /// </summary>
    [Serializable]
    public struct Vector2Byte
    {
        public byte x;
        public byte y;

        public Vector2Byte(byte x, byte y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
