using UnityEngine;

namespace AlsaZo
{
    public static class BoundsExtension
    {
        /// <summary>
        /// The point of the box the anchor names: Left, Bottom and Back are the min side of x, y and
        /// z, Right, Top and Forward the max side, and a Center part stays at the box's centre.
        /// </summary>
        public static Vector3 GetAnchorAtBounds(this Bounds bounds, BoundsAnchor anchor)
        {
            Vector3 min = bounds.min, max = bounds.max, c = bounds.center;
            switch (anchor)
            {
                case BoundsAnchor.Min: return min;
                case BoundsAnchor.Max: return max;
                case BoundsAnchor.LeftBackTop: return new Vector3(min.x, max.y, min.z);
                case BoundsAnchor.RightBackBottom: return new Vector3(max.x, min.y, min.z);
                case BoundsAnchor.LeftForwardBottom: return new Vector3(min.x, min.y, max.z);
                case BoundsAnchor.RightForwardBottom: return new Vector3(max.x, min.y, max.z);
                case BoundsAnchor.LeftForwardTop: return new Vector3(min.x, max.y, max.z);
                case BoundsAnchor.RightBackTop: return new Vector3(max.x, max.y, min.z);
                case BoundsAnchor.TopCenter: return new Vector3(c.x, max.y, c.z);
                case BoundsAnchor.BottomCenter: return new Vector3(c.x, min.y, c.z);
                case BoundsAnchor.LeftCenter: return new Vector3(min.x, c.y, c.z);
                case BoundsAnchor.RightCenter: return new Vector3(max.x, c.y, c.z);
                case BoundsAnchor.FrontCenter: return new Vector3(c.x, c.y, max.z);
                case BoundsAnchor.BackCenter: return new Vector3(c.x, c.y, min.z);
                default: return c;
            }
        }
    }
}
