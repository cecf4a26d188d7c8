/*
 * Box alignment choices: eight corners, named by left/right, down/up and back/forward, plus
 * Center.
 */
namespace AlsaZo
{
    public enum BoxAnchorAlignment
    {
        LeftDownBack,
        RightDownBack,
        LeftDownForward,
        RightDownForward,
        Center,
        LeftUpBack,
        RightUpBack,
        LeftUpForward,
        RightUpForward
    }

}
