// Stand-in for Unity, written for this project: Canvas and CanvasGroup (kept values, nothing is drawn).
namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour { }

    public sealed partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
