namespace AlsaZo.UI
{
    /// <summary>
    /// The way a list runs. The values match RectExtensions.DirectionX and DirectionY, so a
    /// Direction casts to either.
    /// </summary>
    public enum Direction
    {
        LeftToRight = 0,
        RightToLeft = 1,
        BottomToUp = 2,
        UpToBottom = 3
    }
}
