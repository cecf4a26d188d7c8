/*
 * Replaces an Image's mesh with a sliced layout whose middle column is cut short by the Image's
 * fillAmount. ModifyMesh reads the sprite's outer and inner UVs, padding and border, and shrinks
 * the borders to fit the pixel-adjusted rect. It then fills shared static scratch arrays with four
 * edge positions and four UV edges, and emits one quad per grid cell through _AddQuad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;

namespace AlsaZo.UI
{
    [AddComponentMenu("UI/Effects/Fill slice image", 17), RequireComponent(typeof(Image))]
    public class FillSliceImage : BaseMeshEffect
    {
        /// <summary>
        /// Shared by every instance. Each ModifyMesh call rewrites all four entries before reading
        /// them, so no state carries over between calls.
        /// </summary>
        private static readonly Vector2[] s2_VertScratch = new Vector2[4];

        private static readonly Vector2[] s2_UVScratch = new Vector2[4];

        private Image m_img = null;



        /// <summary>
        /// Looks up the Image once and caches it. RequireComponent keeps an Image on the same
        /// GameObject.
        /// </summary>
        private Image img
        {
            get
            {
                if (m_img == null)
                {
                    m_img = GetComponent<Image>();
                }
                return m_img;
            }
        }


        public override void ModifyMesh(VertexHelper vh)
        {
            if (!enabled)
            {
                return;
            }

            // Discards the mesh the Image generated, so only the quads built below are drawn. A
            // fill of zero leaves the mesh empty.
            vh.Clear();
            if (img.fillAmount == 0f)
            {
                vh.Clear();
                return;
            }
            else
            {
                Vector4 outerUV;
                Vector4 innerUV;
                Vector4 padding;
                Vector4 border;
                if (img.overrideSprite != null)
                {
                    outerUV = DataUtility.GetOuterUV(img.overrideSprite);
                    innerUV = DataUtility.GetInnerUV(img.overrideSprite);
                    padding = DataUtility.GetPadding(img.overrideSprite);
                    border = img.overrideSprite.border;
                }
                else
                {
                    outerUV = Vector4.zero;
                    innerUV = Vector4.zero;
                    padding = Vector4.zero;
                    border = Vector4.zero;
                }
                Rect rect = img.GetPixelAdjustedRect();
                // Sprite border and padding are in sprite pixels. Dividing by pixelsPerUnit
                // converts them to the rect's units before the borders are fitted.
                border = _GetAdjustedBorders(border / img.pixelsPerUnit, rect);
                padding /= img.pixelsPerUnit;
                // Edges 0 and 3 are the padded outer bounds, and 1 and 2 are the inner border
                // lines. The loop below moves them from offsets to the rect's origin.
                s2_VertScratch[0] = new Vector2(padding.x, padding.y);
                s2_VertScratch[3] = new Vector2(rect.width - padding.z, rect.height - padding.w);
                s2_VertScratch[1].x = border.x;
                s2_VertScratch[1].y = border.y;
                s2_VertScratch[2].x = rect.width - border.z;
                s2_VertScratch[2].y = rect.height - border.w;
                for (int i = 0; i < 4; i++)
                {
                    s2_VertScratch[i].x += rect.x;
                    s2_VertScratch[i].y += rect.y;
                }
                s2_UVScratch[0] = new Vector2(outerUV.x, outerUV.y);
                s2_UVScratch[1] = new Vector2(innerUV.x, innerUV.y);
                s2_UVScratch[2] = new Vector2(innerUV.z, innerUV.w);
                s2_UVScratch[3] = new Vector2(outerUV.z, outerUV.w);
                vh.Clear();
                for (int j = 0; j < 3; j++)
                {
                    int nextColumn = j + 1;
                    // The third column never produces quads, so only the left border column and
                    // the middle column are emitted.
                    if (j == 2)
                        continue;
                    for (int k = 0; k < 3; k++)
                    {
                        if (!img.fillCenter && j == 1 && k == 1)
                        {
                            continue;
                        }
                        int nextRow = k + 1;
                        if (j == 1)
                        {
                            var v1 = new Vector2(s2_VertScratch[j].x, s2_VertScratch[k].y);
                            var v2 = new Vector2(s2_VertScratch[nextColumn].x, s2_VertScratch[nextRow].y);
                            // Only the middle column's right edge scales with fillAmount. With
                            // v1.x 10, v2.x 90 and fillAmount 0.25, the edge lands at 30. The UV x
                            // is scaled the same way, so the texture is cropped rather than
                            // squeezed.
                            v2.Set((v2.x - v1.x) * img.fillAmount + v1.x, v2.y);
                            var uv1 = new Vector2(s2_UVScratch[j].x, s2_UVScratch[k].y);
                            var uv2 = new Vector2(s2_UVScratch[nextColumn].x, s2_UVScratch[nextRow].y);
                            uv2.Set((uv2.x - uv1.x) * img.fillAmount + uv1.x, uv2.y);
                            _AddQuad(vh, v1, v2, img.color, uv1, uv2);
                        }
                        else
                        {
                            _AddQuad(vh, new Vector2(s2_VertScratch[j].x, s2_VertScratch[k].y), new Vector2(s2_VertScratch[nextColumn].x, s2_VertScratch[nextRow].y), img.color, new Vector2(s2_UVScratch[j].x, s2_UVScratch[k].y), new Vector2(s2_UVScratch[nextColumn].x, s2_UVScratch[nextRow].y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each axis (0 = x, 1 = y), scales the two opposite borders down in proportion when
        /// together they exceed the rect size. For example, width 50 with borders 40 and 60 gives a
        /// ratio of 0.5, so the borders become 20 and 30.
        /// </summary>
        protected Vector4 _GetAdjustedBorders(Vector4 border, Rect rect)
        {
            for (int i = 0; i <= 1; i++)
            {
                float combinedBorders = border[i] + border[i + 2];
                if (rect.size[i] < combinedBorders && combinedBorders != 0f)
                {
                    float borderScaleRatio = rect.size[i] / combinedBorders;
                    border[i] *= borderScaleRatio;
                    border[i + 2] *= borderScaleRatio;
                }
            }
            return border;
        }

        /// <summary>
        /// Appends four vertices in the order min-min, min-max, max-max, max-min and joins them
        /// into two triangles. Indices are offset by the existing vertex count, so quads added
        /// earlier stay intact.
        /// </summary>
        private static void _AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int currentVertCount = vertexHelper.currentVertCount;
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0f), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0f), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0f), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0f), color, new Vector2(uvMax.x, uvMin.y));
            vertexHelper.AddTriangle(currentVertCount, currentVertCount + 1, currentVertCount + 2);
            vertexHelper.AddTriangle(currentVertCount + 2, currentVertCount + 3, currentVertCount);
        }
    }
}
