/*
 * Kinds of value a synced field may hold: primitives, string, float and integer vectors, color,
 * curve, rect, layer mask and enumerations.
 */
namespace AlsaZo.UnityNetworking
{
    public enum SyncValueType
    {
        Bool,
        Int,
        UInt,
        Short,
        UShort,
        Single,
        String,
        Vector2,
        Vector3,
        Vector4,
        Enumeration,
        Color,
        AnimationCurve,
        Vector3Int,
        Vector4Int,
        Vector2Int,
        Vector2Int16,
        Rect,
        LayerMask,
    }
}
