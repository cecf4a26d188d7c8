/*
 * Named anchor points on a box's bounds: min, max, center, corners and face centers.
 */
namespace AlsaZo
{
    public enum BoundsAnchor
    {
        Min,Max,Center,
        LeftBackTop,RightBackBottom,LeftForwardBottom,RightForwardBottom,LeftForwardTop,RightBackTop,
        TopCenter,BottomCenter,LeftCenter,RightCenter,FrontCenter,BackCenter
    }
}
