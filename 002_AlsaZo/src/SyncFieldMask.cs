/*
 * Each value is a single bit, so values combine: Position | Rotation gives 3.
 */
namespace AlsaZo
{
    public enum SyncFieldMask
    {
        Position = 1 << 0,
        Rotation = 1 << 1,
        LocalScale = 1 << 2,
        GameobjectActiveness = 1 << 3,
        Animator = 1 << 4,
        Extension = 1 << 5,
    }
}
