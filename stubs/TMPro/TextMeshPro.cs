// Stand-in for TextMesh Pro, written for this project: a 3D text component that keeps its text (nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
