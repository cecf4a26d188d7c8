// Stand-in for Unity, written for this project: NativeArray<T> (a managed array here) and Allocator.
namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    /// <summary>Copies share one buffer, as in Unity; Dispose releases it for this copy.</summary>
    public partial struct NativeArray<T> where T : struct
    {
        T[] m_Buffer;

        public NativeArray(int length, Allocator allocator) { m_Buffer = new T[length]; }

        public int Length { get { return m_Buffer.Length; } }

        public T this[int index]
        {
            get { return m_Buffer[index]; }
            set { m_Buffer[index] = value; }
        }

        public void Dispose() { m_Buffer = null; }
    }
}
