// Stand-in for Unity, written for this project: Image and Button, a sprite's border and the sprite UV helpers.
// Sprites here are never tightly packed: a sprite's texture rect is its rect.
namespace UnityEngine.UI
{
    public partial class Image : Graphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;
        bool m_FillCenter = true;

        public Sprite sprite
        {
            set { m_Sprite = value; SetVerticesDirty(); }
        }

        /// <summary>The sprite shown: no override is set here, so sprite.</summary>
        public Sprite overrideSprite
        {
            get { return m_Sprite; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; SetVerticesDirty(); }
        }

        /// <summary>The sprite's pixels per unit over the canvas's reference (100).</summary>
        public float pixelsPerUnit
        {
            get { return (overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f) / 100f; }
        }
    }

    public partial class Button : EventSystems.UIBehaviour
    {
        public Graphic targetGraphic { get; set; }
    }
}

namespace UnityEngine
{
    public sealed partial class Sprite
    {
        /// <summary>Left, bottom, right, top, in pixels.</summary>
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            var sprite = Create(texture, rect, pivot, pixelsPerUnit);
            sprite.border = border;
            return sprite;
        }
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            var r = sprite.rect;
            return UV(sprite, r.xMin, r.yMin, r.xMax, r.yMax);
        }

        public static Vector4 GetInnerUV(Sprite sprite)
        {
            var r = sprite.rect;
            var b = sprite.border;
            return UV(sprite, r.xMin + b.x, r.yMin + b.y, r.xMax - b.z, r.yMax - b.w);
        }

        /// <summary>What packing cut away around the sprite's rect: nothing here.</summary>
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }

        static Vector4 UV(Sprite sprite, float xMin, float yMin, float xMax, float yMax)
        {
            var t = sprite.texture;
            if (t == null || t.width == 0 || t.height == 0) return Vector4.zero;
            return new Vector4(xMin / t.width, yMin / t.height, xMax / t.width, yMax / t.height);
        }
    }
}
