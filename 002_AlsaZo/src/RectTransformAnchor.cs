/*
 * Anchor positions on a rect: center, the four corners and the four edge midpoints.
 */
namespace AlsaZo
{
    public enum RectTransformAnchor
    {
        Center,
        LeftBottom,
        LeftTop,
        RightTop,
        RightBottom,
        LeftMiddle,
        RightMiddle,
        TopMiddle,
        BottomMiddle
    }
}
