// Stand-in for Unity, written for this project: RectTransform (anchors, pivot and size; its rect follows its parent's).
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and pivot are fixed at the centre here, unlike Unity, where all three can be
        /// set.
        /// </summary>
        public Vector2 anchorMin { get; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The pivot's offset from the anchors' reference point, in the parent's space.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set { localPosition = new Vector3(value.x + AnchorReference().x, value.y + AnchorReference().y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (parent is RectTransform p) size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var pr = p.rect;
            var anchorMinPoint = pr.min + Vector2.Scale(pr.size, anchorMin);
            var anchorMaxPoint = pr.min + Vector2.Scale(pr.size, anchorMax);
            return new Vector2(Mathf.Lerp(anchorMinPoint.x, anchorMaxPoint.x, pivot.x), Mathf.Lerp(anchorMinPoint.y, anchorMaxPoint.y, pivot.y));
        }

        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
        {
            var parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
            var d = sizeDelta;
            int i = (int)axis;
            d[i] = size - parentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = d;
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }
    }
}
