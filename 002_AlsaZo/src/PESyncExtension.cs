using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Extra data a PESync carries after its transform, activeness and animator blocks. The bytes
    /// are not length-prefixed, so OnDeserialize must return exactly as many as OnSerialize wrote.
    /// </summary>
    public abstract class PESyncExtension : MonoBehaviour
    {
        /// <summary>
        /// True when the data changed since it was last sent; OnSerialize is where it is cleared.
        /// </summary>
        public abstract bool IsDirty { get; }

        public abstract byte[] OnSerialize();

        /// <summary>
        /// Reads this extension's data from start and returns the number of bytes read.
        /// </summary>
        public abstract int OnDeserialize(byte[] data, int start);
    }
}
