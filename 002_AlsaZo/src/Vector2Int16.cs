using System;

namespace AlsaZo
{
    /// <summary>
    /// The storage class of 2 shorts which is used to store X and Y.
    /// </summary>
    [Serializable]
    public struct Vector2Int16
    {
        public short x;
        public short y;

        public Vector2Int16(short x, short y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
