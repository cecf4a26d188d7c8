/*
 * Lays out the children of ChildrenParent as a single row or column. SetRootTransformSizeBySetting
 * sizes RootPanel to fit ChildPerPage cells plus gaps and margins. RefreshChildren slices the root
 * rect into that many cells and aligns each child, by index, to its cell. Both read the shared
 * setting, and SetListCount overwrites ChildPerPage, so call it before sizing and refreshing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo.UI
{
    [AddComponentMenu("AlsaZo/UI/Single List Layout")]
    public class SingleListLayout : ListLayout
    {
        [Serializable]
        public class ScalableListSetting
        {
            /// <summary>
            /// Cast directly to RectExtensions.DirectionX or DirectionY in RefreshChildren, so its
            /// values must match those enums.
            /// </summary>
            public Direction direction = Direction.LeftToRight;
            public float ChildWidth = 100.0f;
            public float ChildHeight = 100.0f;
            /// <summary>
            /// Span is the outer margin on each side and Space is the gap between neighbouring
            /// cells, as the size formulas show.
            /// </summary>
            public float SpanX = 10.0f;
            public float SpanY = 5.0f;
            public float SpaceX = 5.0f;
            public float SpaceY = 2.5f;
            public int ChildPerPage = 4;
        }

        public ScalableListSetting setting = new ScalableListSetting();
        private int m_CurrentPageIndex = 0;
        /// <summary>
        /// Reused cell list refilled by SliceToRects on each refresh, one rect per slot.
        /// </summary>
        private List<Rect> rects = new List<Rect>();

        public override void SetListCount(int Count)
        {
            setting.ChildPerPage = Count;
        }

        /// <summary>
        /// Does nothing; RefreshChildren always passes a rank count of one to SliceToRects.
        /// </summary>
        public override void SetListRankCount(int RankCount)
        {

        }

        public override void SetRootTransformSizeBySetting()
        {
            var root = RootPanel;
            var s = setting;

            switch (s.direction)
            {
                case Direction.LeftToRight:
                case Direction.RightToLeft:
                    // Example: 4 cells 100 wide with gap 5 and margin 10 give 400 + 15 + 20 = 435
                    // wide and 100 + 10 = 110 tall.
                    var width = s.ChildWidth * s.ChildPerPage + s.SpaceX * (s.ChildPerPage - 1) + s.SpanX * 2;
                    var height = s.ChildHeight + s.SpanY * 2;
                    root.sizeDelta = new Vector2(width, height);
                    break;
                case Direction.BottomToUp:
                case Direction.UpToBottom:
                    width = s.ChildWidth + s.SpanX * 2;
                    height = s.ChildHeight * s.ChildPerPage + s.SpaceY * (s.ChildPerPage - 1) + s.SpanY * 2;
                    root.sizeDelta = new Vector2(width, height);
                    break;
            }
        }

        public override void RefreshChildren()
        {
            var root = RootPanel;
            var parent = ChildrenParent;
            var s = setting;
            var rootRect = root.GetRect();
            // Margins and gaps are multiplied by lossyScale so they match the scale of rootRect.
            var scale = root.lossyScale;

            switch (s.direction)
            {
                case Direction.LeftToRight:
                case Direction.RightToLeft:
                    rootRect.SliceToRects(rects, s.ChildPerPage, 1, s.SpanX * scale.x, s.SpanY * scale.y, s.SpaceX * scale.x, s.SpaceY * scale.y, RectExtensions.RankDirection.XFirstThenY, (RectExtensions.DirectionX)s.direction, RectExtensions.DirectionY.BottomToUp);
                    break;
                case Direction.BottomToUp:
                case Direction.UpToBottom:
                    rootRect.SliceToRects(rects, 1, s.ChildPerPage, s.SpanX * scale.x, s.SpanY * scale.y, s.SpaceX * scale.x, s.SpaceY * scale.y, RectExtensions.RankDirection.YFirstThenX, RectExtensions.DirectionX.LeftToRight, (RectExtensions.DirectionY)s.direction);
                    break;
            }

            // Assumes childCount does not exceed the number of sliced rects, which is
            // ChildPerPage, because rects is indexed by child index.
            for (int i = 0, cnt = parent.childCount; i < cnt; i++)
            {
                var rect = rects[i];
                var child = parent.GetChild(i) as RectTransform;
                // Keeps the root's z so the children stay in its plane.
                var center = new Vector3(rect.center.x, rect.center.y, root.position.z);

                child.AlignToRect(center, rect.width, rect.height);
            }
        }
    }
}
