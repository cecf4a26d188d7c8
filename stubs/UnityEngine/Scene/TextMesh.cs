// Stand-in for Unity, written for this project: TextMesh, a 3D text that keeps its text (nothing is drawn).
namespace UnityEngine
{
    public sealed partial class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
