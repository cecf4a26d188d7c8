/*
 * Two modes, Ignore or Always, for crossfade replacement handling.
 */
namespace AlsaZo
{
    public enum CrossfadeReplactionMode
    {
        Ignore,
        Always,
    }
}
