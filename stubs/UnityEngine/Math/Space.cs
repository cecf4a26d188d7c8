// Stand-in for Unity, written for this project: Space, the coordinate space of Transform calls.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
