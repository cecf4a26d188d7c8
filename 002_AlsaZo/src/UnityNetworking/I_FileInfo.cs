/*
 * A named file whose bytes are exposed as a read-only list.
 */
using System.Collections.Generic;

namespace AlsaZo.UnityNetworking
{
    public interface I_FileInfo
    {
        string fileName { get; }
        IReadOnlyList<byte> content { get; }
    }
}
