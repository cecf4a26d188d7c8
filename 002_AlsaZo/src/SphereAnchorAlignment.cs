/*
 * Points on a sphere to align by: center, top or bottom.
 */
namespace AlsaZo
{
    public enum SphereAnchorAlignment
    {
        Center,
        Top,
        Bottom
    }
}
