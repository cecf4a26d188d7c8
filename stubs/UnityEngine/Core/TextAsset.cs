// Stand-in for Unity, written for this project: TextAsset (a field type only; no asset is loaded).
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
    }
}
