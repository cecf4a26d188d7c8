// Stand-in for Unity, written for this project: JobHandle, a batch scheduled on a worker thread.
using System.Threading.Tasks;

namespace Unity.Jobs
{
    /// <summary>A default handle stands for no job: it is complete.</summary>
    public partial struct JobHandle
    {
        internal Task m_Task;

        public bool IsCompleted { get { return m_Task == null || m_Task.IsCompleted; } }

        public void Complete() { m_Task?.GetAwaiter().GetResult(); }
    }
}
