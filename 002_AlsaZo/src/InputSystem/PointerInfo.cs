using UnityEngine;

namespace AlsaZo.InputSystem
{
    public enum PointerSource
    {
        Mouse,
        Touch
    }

    //Unified  Input
    public struct PointerInfo
    {
        /// <summary>
        /// Pointer slot number, the same one passed to I_Touch.GetPointer.
        /// </summary>
        public int index;

        public PointerSource source;

        // Position (screen space) in pixels (finger or mouse button).
        public Vector2 pointerPosition;

        // The previous the pointer position in the last frame.
        public Vector2 pointerPrevPosition;

        //The position when the pointer has started to input
        public Vector2 pointerStartPosition;

        // The difference between the last Position in the last frame and the current Position.
        public Vector2 pointerDelta;

        // magnitude of pointer delta in screen space pixels
        public float pointerMagnitude;

        // magnitude of pointer delta in screen space pixels based on DPI
        public float pointerMagnitudeByDPI;

        // normalized magnitude of pointer delta 
        public Vector2 pointerDeltaNormalized;

        //isMouse
        public bool isMouse;

        //The time when the pointer has started to input
        public float pointerStartTime;

        /// <summary>
        /// Realtime start, kept beside pointerStartTime so hold timing can run apart from the
        /// scaled game clock.
        /// </summary>
        public float pointerStartRealtime;

        //The total time stationary
        public float pointerStationaryTime;

        /// <summary>
        /// Internal flag so OnPointerLongStay fires once per hold, not every frame past the
        /// threshold.
        /// </summary>
        internal bool isLongHeldEventInvoked;


        //******************* status flag ***************************

        // Is it a hold (main mouse button press down or finger not move for a while? 
        public float pressure;
        /// <summary>
        /// isBegan and isEnd mark the first and last frame of one press, matching OnPointerBegan
        /// and OnPointerEnd.
        /// </summary>
        public bool isBegan;
        public bool isEnd;
        public bool isHeld;
        /// <summary>
        /// Frame of release; compare it with pointerDownFrame to tell a same-frame tap.
        /// </summary>
        public int pointerEndFrame;

        public bool isMoved;
        public bool isTap;


        //**PointerSpeed** 
        /// <summary>
        /// The pointer pixel speed  Magnitude( pointerDelta / Time.deltaTime) 
        /// </summary>
        public float pointerSpeed;
        /// <summary>
        /// The pointer pixel speed  Magnitude( pointerDelta / Time.deltaTime) 
        /// </summary>
        public Vector2 pointerVelocity;

        /// <summary>
        /// The pointer physical speed in inch  Magnitude( pointerDelta / Time.deltaTime  / Screen.dpi) 
        /// </summary>
        public float pointerPhysicalSpeed;

        public int pointerDownFrame;
    }

}       
