/*
 * Parameter kinds, each pinned to an explicit integer; All is zero.
 */
namespace AlsaZo
{
    public enum TargetParameterType
    {
        All = 0,
        Bool = 4,
        Int = 3,
        Float = 1,
        Trigger = 9,
    }
}
