// Stand-in for Unity, written for this project: the namespace UnityEngine.Rendering, which Vector3Byte.cs names
// in a using; no file calls a member of it, so it holds one small engine enum only.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
