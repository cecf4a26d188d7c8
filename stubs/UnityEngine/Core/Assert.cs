// Stand-in for Unity, written for this project: the UnityEngine.Assertions namespace, which PESyncManager imports
// without calling any of its members.
namespace UnityEngine.Assertions
{
    public static partial class Assert
    {
    }
}
