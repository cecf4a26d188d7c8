using System;

namespace AlsaZo
{
    /// <summary>
    /// Four ints; Unity has no Vector4Int of its own.
    /// </summary>
    [Serializable]
    public struct pVector4Int
    {
        public int x;
        public int y;
        public int z;
        public int w;
    }
}
