using UnityEngine;

namespace AlsaZo.InputSystem
{
    /// <summary>
    /// One tap found by PETouch in the current frame.
    /// </summary>
    public class TapInfo : I_TapInfo
    {
        /// <summary>
        /// The tapping pointer's index: a mouse button or a finger id.
        /// </summary>
        public int index;
        public PointerSource source;
        /// <summary>
        /// Screen position in pixels.
        /// </summary>
        public Vector2 tapPosition;
        public bool isMouse;

        public int Index => index;
        public Vector2 Position => tapPosition;
    }
}
