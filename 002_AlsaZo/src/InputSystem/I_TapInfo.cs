/*
 * A tap reported by the touch input: its index and its position.
 */
using UnityEngine;

namespace AlsaZo.InputSystem
{
    public interface I_TapInfo
    {
        int Index { get; }
        Vector2 Position { get; }
    }
}
