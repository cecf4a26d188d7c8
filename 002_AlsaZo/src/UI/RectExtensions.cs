using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo.UI
{
    /// <summary>
    /// Slicing a rect into slots, and RectTransforms as rects in world space (axis-aligned: a
    /// rotation is not followed).
    /// </summary>
    public static class RectExtensions
    {
        /// <summary>
        /// Which axis the slots are numbered along first.
        /// </summary>
        public enum RankDirection
        {
            XFirstThenY,
            YFirstThenX
        }

        public enum DirectionX
        {
            LeftToRight = 0,
            RightToLeft = 1
        }

        public enum DirectionY
        {
            BottomToUp = 2,
            UpToBottom = 3
        }

        /// <summary>
        /// Cuts rect into countX by countY slots, span inside each edge and space between slots,
        /// and fills rects with them in order: along rankDirection's first axis, then the other,
        /// each from the side its direction starts at.
        /// </summary>
        public static void SliceToRects(this Rect rect, List<Rect> rects, int countX, int countY, float spanX, float spanY, float spaceX, float spaceY, RankDirection rankDirection, DirectionX directionX, DirectionY directionY)
        {
            rects.Clear();
            float width = (rect.width - spanX * 2 - spaceX * (countX - 1)) / countX;
            float height = (rect.height - spanY * 2 - spaceY * (countY - 1)) / countY;
            for (int i = 0, count = countX * countY; i < count; i++)
            {
                int x = rankDirection == RankDirection.XFirstThenY ? i % countX : i / countY;
                int y = rankDirection == RankDirection.XFirstThenY ? i / countX : i % countY;
                if (directionX == DirectionX.RightToLeft)
                {
                    x = countX - 1 - x;
                }
                if (directionY == DirectionY.UpToBottom)
                {
                    y = countY - 1 - y;
                }
                rects.Add(new Rect(rect.x + spanX + x * (width + spaceX), rect.y + spanY + y * (height + spaceY), width, height));
            }
        }

        /// <summary>
        /// The RectTransform's rect in world space.
        /// </summary>
        public static Rect GetRect(this RectTransform rectTransform)
        {
            var rect = rectTransform.rect;
            Vector3 a = rectTransform.TransformPoint(rect.min);
            Vector3 b = rectTransform.TransformPoint(rect.max);
            return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }

        /// <summary>
        /// Sizes and moves the RectTransform so that its world rect is width by height around
        /// center.
        /// </summary>
        public static void AlignToRect(this RectTransform rectTransform, Vector3 center, float width, float height)
        {
            var scale = rectTransform.lossyScale;
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width / scale.x);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height / scale.y);
            rectTransform.position += center - rectTransform.TransformPoint(rectTransform.rect.center);
        }
    }
}
