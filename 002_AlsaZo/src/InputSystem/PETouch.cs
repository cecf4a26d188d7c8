/*
 * Tracks mouse buttons and touches as pointer records. It turns raw Unity Input state into
 * per-frame flags, motion values and events for begin, hold, long stay, end and tap, then ticks
 * the zoom, pan and twist gestures. Awake sets the thresholds and creates the gestures, and Start
 * builds the pointer records using the touch count that Awake set, so both must run before Update.
 * Each Update runs in a fixed order: new presses join the active list, every active pointer is
 * refreshed and its events raised, and the gestures tick last. Each pointer is held both in a
 * per-source dictionary and in the active list, and every change is written back to both.
 */
namespace AlsaZo.InputSystem
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    internal class PETouch : I_Touch
    {
        internal static object instanceReference = null;
        /// <summary>
        /// Checked by PEInputProxy before it calls PEInput._touch.Update each frame; nothing in
        /// this class sets it.
        /// </summary>
        internal static bool isInitialized = false;

        #region INTERFACE MEMBERS -------------------------------------------------------------------------------------

        /// <summary>
        /// Each of these events is raised inside a try/catch that logs the exception, so a throwing
        /// subscriber does not stop the rest of the frame's pointer processing.
        /// </summary>
        public event Action<I_TapInfo> OnTap = null;
        public event Action<PointerInfo> OnPointerBegan = null;
        public event Action<PointerInfo> OnPointerUpdate = null;
        public event Action<PointerInfo> OnPointerLongStay = null;
        public event Action<PointerInfo> OnPointerEnd = null;
        #endregion ----------------------------------------------------------------------------------------------------

        #region BACK FIELDS -------------------------------------------------------------------------------------------

        [SerializeField]
        [Tooltip("Enable zoom gesture ?")]
        private bool m_EnableZoomGesture = true;
        [SerializeField]
        [Tooltip("Enable twist gesture ?")]
        private bool m_EnableTwistGesture = true;
        [SerializeField]
        [Tooltip("Enable pan gesture ?")]
        private bool m_EnablePanGesture = true;

        /// <summary>
        /// Nothing in this class sets this field, so it stays 0 until MoveThreshold is assigned; at
        /// 0, any movement away from the start position marks a pointer as moved.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float m_MoveThreshold;
        const string kButtonMouseX = "Mouse X";
        const string kButtonMouseY = "Mouse Y";

        internal static PETouch instance;

        /// <summary>
        /// Defaults that Awake copies into the settable properties; times are in seconds.
        /// </summary>
        const float kTapThresholdTime = .33F;
        const float kPressLongHeldThresholdTime = 1.00F;
        public const int kMaxTouchCount = 10;

        /// <summary>
        /// One record per mouse button and one per touch slot from 0 to MaxSupportedTouchCount-1,
        /// created in Start; touch records are keyed by Touch.fingerId.
        /// </summary>
        Dictionary<int /*vPointer*/, PointerInfo> m_Dict_kMouse_vPointer = new Dictionary<int, PointerInfo>();
        Dictionary<int /*vPointer*/, PointerInfo> m_Dict_kTouch_vPointer = new Dictionary<int, PointerInfo>();

        /// <summary>
        /// Assigned the same list object as m_pointers in the constructor, so it reflects pointers
        /// as they are added and removed.
        /// </summary>
        public readonly IReadOnlyList<PointerInfo> Pointers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float m_TapThresholdTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float m_LongHeldThresholdTime;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_MaxSupportedTouchCount;

        private ZoomGesture m_zoomGesture;
        private PanGesture m_panGesture;
        private TwistGesture m_TwistGesture;

        /// <summary>
        /// Holds only the taps detected in the current Update; UpdatePointers clears it before
        /// detecting new ones.
        /// </summary>
        private List<TapInfo> m_taps = new List<TapInfo>();
        
        /// <summary>
        /// Pointers currently pressed, plus any that ended this frame; an ended pointer is removed
        /// at the start of the next UpdatePointers.
        /// </summary>
        private List<PointerInfo> m_pointers = new List<PointerInfo>();

        public PETouch()
        {
            Pointers = m_pointers;
        }

        #endregion ----------------------------------------------------------------------------------------------------

        #region PUBLIC READ-ONLY PROPERTIES ---------------------------------------------------------------------------
        /// <summary>
        /// Before Awake only the field is stored, and Awake passes it to the new gesture; after
        /// Awake the setter also updates the live gesture. The twist and pan properties follow the
        /// same rule.
        /// </summary>
        public bool EnableZoomGesture
        {
            get
            {
                return m_EnableZoomGesture;
            }
            set
            {
                m_EnableZoomGesture = value;
                if (m_zoomGesture != null)
                {
                    m_zoomGesture.Enabled = value;
                }
            }
        }
        public bool EnableTwistGesture
        {
            get
            {
                return m_EnableTwistGesture;
            }
            set
            {
                m_EnableTwistGesture = value;
                if (m_TwistGesture != null)
                {
                    m_TwistGesture.Enabled = value;
                }
            }
        }
        public bool EnablePanGesture
        {
            get
            {
                return m_EnablePanGesture;
            }
            set
            {
                m_EnablePanGesture = value;
                if (m_panGesture != null)
                {
                    m_panGesture.Enabled = value;
                }
            }
        }

        public float MoveThreshold
        {
            get
            {
                return m_MoveThreshold;
            }
            set
            {
                m_MoveThreshold = value;
            }
        }

        public static PETouch Instance
        {
            get
            {
                return instance;
            }
        }

        static bool MousePresent
        {
            get
            {
                return Input.mousePresent;
            }
        }

        /// <summary>
        /// True in the editor and on Android and iOS even without touch support, so touch records
        /// are built and polled there too.
        /// </summary>
        static bool UsingTouch
        {
            get
            {
                return Input.touchSupported ||
                    Application.isEditor ||
                    Application.platform == RuntimePlatform.Android ||
                    Application.platform == RuntimePlatform.IPhonePlayer;
            }
        }

        public int GetPointerCount()
        {
            return m_pointers.Count;
        }

        public bool HasPointer
        {
            get
            {
                return m_pointers.Count > 0;
            }
        }

        public float TapThresholdTime
        {
            get
            {
                return m_TapThresholdTime;
            }
            set
            {
                m_TapThresholdTime = value;
            }
        }

        public float LongHeldThresholdTime
        {
            get
            {
                return m_LongHeldThresholdTime;
            }
            set
            {
                m_LongHeldThresholdTime = value;
            }
        }

        public int MaxSupportedTouchCount
        {
            get
            {
                return m_MaxSupportedTouchCount;
            }
            set
            {
                m_MaxSupportedTouchCount = value;
            }
        }
        public I_ZoomGesture ZoomGesture
        {
            get
            {
                return m_zoomGesture;
            }
        }

        public I_PanGesture PanGesture
        {
            get
            {
                return m_panGesture;
            }
        }

        public I_TwistGesture TwistGesture
        {
            get
            {
                return m_TwistGesture;
            }
        }

        public bool HasTap
        {
            get
            {
                return m_taps.Count > 0;
            }
        }

        public I_TapInfo DefaultTap
        {
            get
            {
                // The first tap detected this frame, or null when there is none.
                return m_taps.Count > 0 ? m_taps[0] : null;
            }
        }

        public int GetTapCount()
        {
            return m_taps.Count;
        }

        public I_TapInfo GetTap(int index)
        {
            // Returns null when index is at or past the tap count.
            return m_taps.Count > index ? m_taps[index] : null;
        }

        #endregion ----------------------------------------------------------------------------------------------------

        #region EVENTS LIFECYCLE (EXCEPT UPDATE) ----------------------------------------------------------------------

        /// <summary>
        /// Must run before Start, which sizes the touch records from MaxSupportedTouchCount.
        /// </summary>
        internal void Awake()
        {
            TapThresholdTime = kTapThresholdTime;
            LongHeldThresholdTime = kPressLongHeldThresholdTime;
            MaxSupportedTouchCount = kMaxTouchCount;
            m_zoomGesture = new ZoomGesture { Enabled = m_EnableZoomGesture };
            m_panGesture = new PanGesture { Enabled = m_EnablePanGesture };
            m_TwistGesture = new TwistGesture { Enabled = m_EnableTwistGesture };
        }

        internal void Start()
        {
            // Stops Unity from also reporting touches as mouse buttons, so one finger is not
            // tracked twice, once as a touch and once as mouse button 0.
            Input.simulateMouseWithTouches = false;
            if (MousePresent)
            {
                m_Dict_kMouse_vPointer.Clear();
                for (int i = 0; i < MouseButtons.Length; i++)
                {
                    PointerInfo p = new PointerInfo();
                    p.index = MouseButtons[i];
                    p.source = PointerSource.Mouse;
                    m_Dict_kMouse_vPointer.Add(MouseButtons[i], p);
                }
            }

            if (UsingTouch)
            {
                m_Dict_kTouch_vPointer.Clear();
                for (int i = 0; i < MaxSupportedTouchCount; i++)
                {
                    PointerInfo p = new PointerInfo();
                    p.index = i;
                    p.source = PointerSource.Touch;
                    m_Dict_kTouch_vPointer.Add(i, p);
                }
            }
        }

        /// <summary>
        /// Unity's left, right and middle buttons; each number is both a dictionary key and the
        /// pointer's index.
        /// </summary>
        static readonly int[] MouseButtons =
            new int[]
            {
                0,
                1,
                2
            }
        ;
        #endregion ----------------------------------------------------------------------------------------------------

        #region EVENTS UPDATE -----------------------------------------------------------------------------------------

        /// <summary>
        /// New presses are added first so that UpdatePointers sets their flags in the same frame.
        /// The gestures tick after the pointers are final.
        /// </summary>
        internal void Update()
        {
            checkBeganPointer();

            UpdatePointers();

            checkDefaultGestures();
        }
        #endregion ----------------------------------------------------------------------------------------------------

        #region INTERNALS ---------------------------------------------------------------------------------------------

        /// <summary>
        /// For every mouse button pressed and every touch that began this frame, resets that
        /// record's flags, start time and start position, adds it to the active list and raises
        /// OnPointerBegan.
        /// </summary>
        private void checkBeganPointer()
        {
            if (MousePresent)
            {
                for (int i = 0; i < MouseButtons.Length; i++)
                {
                    int button = MouseButtons[i];
                    if (Input.GetMouseButtonDown(button))
                    {
                        PointerInfo pi = m_Dict_kMouse_vPointer[button];
                        pi.index = button;
                        pi.pointerPosition = Input.mousePosition;
                        pi.pointerStartPosition = Input.mousePosition;
                        // The tap check measures against this real-time start; Time.time is stored
                        // alongside it for other readers.
                        pi.pointerStartRealtime = Time.realtimeSinceStartup;
                        pi.pointerStartTime = Time.time;
                        pi.pointerStationaryTime = 0;
                        pi.isBegan = true;
                        pi.pointerEndFrame = Time.frameCount;
                        pi.pointerDownFrame = Time.frameCount;
                        pi.isEnd = false;
                        pi.isTap = false;
                        pi.isHeld = false;
                        pi.isMoved = false;
                        pi.isLongHeldEventInvoked = false;

                        m_Dict_kMouse_vPointer[button] = pi;
                        m_pointers.Add(pi);

                        try
                        {
                            if (OnPointerBegan != null)
                            {
                                OnPointerBegan(pi);
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                        }
                    }
                }
            }

            if (UsingTouch)
            {
                // Only the first MaxSupportedTouchCount touches in Input order are checked: with
                // 12 touches and the default of 10, touches 10 and 11 are not examined.
                for (int i = 0; i < MaxSupportedTouchCount; i++)
                {
                    if (Input.touchCount <= i)
                    {
                        break;
                    }

                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        // The record is looked up by fingerId, which Unity assigns, not by the
                        // loop position i.
                        PointerInfo pi = m_Dict_kTouch_vPointer[touch.fingerId];
                        pi.index = touch.fingerId;
                        pi.pointerPosition = touch.position;
                        pi.pointerStartPosition = touch.position;
                        pi.pointerStartRealtime = Time.realtimeSinceStartup;
                        pi.pointerStartTime = Time.time;
                        pi.pointerStationaryTime = 0;
                        pi.pointerEndFrame = Time.frameCount;
                        pi.isBegan = true;
                        pi.isTap = false;
                        pi.pointerDownFrame = Time.frameCount;
                        pi.isEnd = false;
                        pi.isHeld = false;
                        pi.isMoved = false;
                        pi.isLongHeldEventInvoked = false;

                        m_Dict_kTouch_vPointer[touch.fingerId] = pi;
                        m_pointers.Add(pi);

                        try
                        {
                            if (OnPointerBegan != null)
                            {
                                OnPointerBegan(pi);
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogException(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every active pointer from Input, derives its motion values, raises the update,
        /// long-stay, end and tap events, and then stores the pointer back.
        /// </summary>
        private void UpdatePointers()
        {
            // Walks backwards so that RemoveAt does not shift entries still to be visited. Only
            // pointers that ended in an earlier frame are dropped, so an ended pointer stays
            // readable through the frame in which it ended.
            for (int i = m_pointers.Count - 1; i >= 0; i--)
            {
                PointerInfo p = m_pointers[i];
                if (p.isEnd && Time.frameCount > p.pointerEndFrame)
                {
                    m_pointers.RemoveAt(i);
                }
            }

            if (m_taps.Count > 0)
            {
                m_taps.Clear();
            }

            for (int i = 0, li = m_pointers.Count; i < li; i++)
            {
                PointerInfo currentPointer = m_pointers[i];

                switch (currentPointer.source)
                {
                    case PointerSource.Touch:
                        Touch touch;
                        // No live touch has this finger id, so the pointer is ended here with
                        // zeroed motion, and its last position is kept as pointerPrevPosition.
                        bool hasTouch = GetTouchByFingerId(currentPointer.index, out touch);
                        if (!hasTouch)
                        {
                            currentPointer.isEnd = true;
                            currentPointer.pointerEndFrame = Time.frameCount;
                            currentPointer.isBegan = false;
                            currentPointer.isHeld = false;
                            currentPointer.pointerDelta = Vector2.zero;
                            currentPointer.pointerPrevPosition = currentPointer.pointerPosition;
                            currentPointer.pointerPosition = Vector2.zero;
                            currentPointer.pointerMagnitude = 0;
                        }
                        else
                        {
                            currentPointer.isBegan = touch.phase == TouchPhase.Began;
                            currentPointer.isEnd = touch.phase == TouchPhase.Ended;
                            if (currentPointer.isEnd)
                            {
                                currentPointer.pointerEndFrame = Time.frameCount;
                            }
                            // Held means neither the first frame nor the last, so in the frame a
                            // press is added it reports isBegan, and OnPointerUpdate first fires
                            // one frame later.
                            currentPointer.isHeld = !currentPointer.isBegan && !currentPointer.isEnd;
                            currentPointer.pointerDelta = touch.position - currentPointer.pointerPosition;
                            currentPointer.pointerPrevPosition = currentPointer.pointerPosition;
                            currentPointer.pointerPosition = touch.position;
                            currentPointer.pointerMagnitude = currentPointer.pointerDelta.magnitude;
                        }
                        break;
                    case PointerSource.Mouse:
                        currentPointer.isBegan = Input.GetMouseButtonDown(currentPointer.index);
                        currentPointer.isEnd = Input.GetMouseButtonUp(currentPointer.index);
                        if (currentPointer.isEnd)
                        {
                            currentPointer.pointerEndFrame = Time.frameCount;
                        }
                        currentPointer.isHeld = !currentPointer.isBegan && !currentPointer.isEnd;
                        // The Vector3 difference is narrowed to a Vector2, dropping the z of
                        // mousePosition.
                        currentPointer.pointerDelta = Input.mousePosition - (Vector3)currentPointer.pointerPosition;
                        currentPointer.pointerPrevPosition = currentPointer.pointerPosition;
                        currentPointer.pointerPosition = Input.mousePosition;
                        currentPointer.pointerMagnitude = currentPointer.pointerDelta.magnitude;
                        break;
                    default:
                        break;
                }
                
                // Motion values come from this frame's delta. For example, a 12-pixel move in a
                // 0.02 s frame gives a pointerSpeed of 600 pixels per second; pointerPhysicalSpeed
                // does the same with the distance from PEUtils.GetPhysicalDistanceOfScreenSpace.
                if (currentPointer.pointerMagnitude > 0)
                {
                    currentPointer.pointerMagnitudeByDPI = PEUtils.GetPhysicalDistanceOfScreenSpace(currentPointer.pointerMagnitude);
                    currentPointer.pointerSpeed = (currentPointer.pointerMagnitude) / Time.deltaTime;
                    currentPointer.pointerPhysicalSpeed = (currentPointer.pointerMagnitudeByDPI) / Time.deltaTime;
                    currentPointer.pointerDeltaNormalized = currentPointer.pointerDelta.normalized;
                    currentPointer.pointerVelocity = (currentPointer.pointerDeltaNormalized * currentPointer.pointerPhysicalSpeed);
                    // isMoved is only cleared on the next press. Moving farther than MoveThreshold
                    // from where the press began rules out both a tap and a long stay.
                    currentPointer.isMoved |= (currentPointer.pointerPosition - currentPointer.pointerStartPosition).magnitude > MoveThreshold;
                }
                else
                {
                    currentPointer.pointerMagnitudeByDPI = 0;
                    currentPointer.pointerSpeed = 0;
                    currentPointer.pointerPhysicalSpeed = 0;
                    currentPointer.pointerDeltaNormalized = Vector2.zero;
                    currentPointer.pointerVelocity = Vector2.zero;
                    // Stationary time grows only on frames without motion and is never reset by
                    // motion, so it totals the still time since the press. Example: 0.6 s still, a
                    // small move within MoveThreshold, then 0.4 s still totals 1.0 s, which meets
                    // the default long-held threshold.
                    currentPointer.pointerStationaryTime += Time.deltaTime;
                }

                if (currentPointer.isHeld)
                {
                    try
                    {
                        if (OnPointerUpdate != null)
                        {
                            OnPointerUpdate(currentPointer);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }

                // Fires at most once per press. The flag is set only after the handlers return, so
                // if a handler throws, the event is raised again the next frame.
                if (currentPointer.isHeld && !currentPointer.isMoved &&
                    !currentPointer.isLongHeldEventInvoked && currentPointer.pointerStationaryTime >= LongHeldThresholdTime)
                {
                    try
                    {
                        if (OnPointerLongStay != null)
                        {
                            OnPointerLongStay(currentPointer);
                        }
                        currentPointer.isLongHeldEventInvoked = true;
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }

                // Raised in the frame the press ends or the touch disappears; the pointer leaves
                // the list in the next frame.
                if (currentPointer.isEnd)
                {
                    try
                    {
                        if (OnPointerEnd != null)
                        {
                            OnPointerEnd(currentPointer);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }

                // A tap is a press that ended without moving, within TapThresholdTime (0.33 s unless
                // set) of real time since the press. Real time keeps the check independent of
                // Time.timeScale.
                if (currentPointer.isEnd
                    && !currentPointer.isMoved
                    && ((Time.realtimeSinceStartup) - currentPointer.pointerStartRealtime) <= TapThresholdTime)
                {
                    // isTap stays true until the next press resets it. Example: a press at real
                    // time 10.00 s released at 10.30 s takes 0.30 s, within the default, so it is
                    // a tap; released at 10.40 s, it is not.
                    currentPointer.isTap = true;

                    TapInfo info = new TapInfo();
                    info.index = currentPointer.index;
                    info.source = currentPointer.source;
                    // The tap is reported at the press position, not at the release position.
                    info.tapPosition = currentPointer.pointerStartPosition;
                    info.isMouse = currentPointer.source == PointerSource.Mouse;
                    m_taps.Add(info);

                    try
                    {
                        if (OnTap != null)
                        {
                            OnTap(info);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
                
                // Stores the updated record in the list and in its source's dictionary, so
                // GetPointer sees this frame's values and the next press on the same button or
                // finger starts from this record.
                m_pointers[i] = currentPointer;
                switch (currentPointer.source)
                {
                    case PointerSource.Mouse:
                        {
                            m_Dict_kMouse_vPointer[currentPointer.index] = currentPointer;
                        }
                        break;
                    case PointerSource.Touch:
                        {
                            m_Dict_kTouch_vPointer[currentPointer.index] = currentPointer;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each gesture is skipped while disabled. The gesture fields are created in Awake, so this
        /// must not run before Awake.
        /// </summary>
        private void checkDefaultGestures()
        {
            if (m_zoomGesture.Enabled)
            {
                m_zoomGesture.Tick();
            }
            if (m_panGesture.Enabled)
            {
                m_panGesture.Tick();
            }
            if (m_TwistGesture.Enabled)
            {
                m_TwistGesture.Tick();
            }
        }

        /// <summary>
        /// Searches the current touches linearly by fingerId, because a finger's position in
        /// Input's touch list can change between frames.
        /// </summary>
        static bool GetTouchByFingerId(int fingerID, out Touch touch)
        {
            for (int i = 0, li = Input.touchCount; i < li; i++)
            {
                Touch t = Input.GetTouch(i);

                if (t.fingerId == fingerID)
                {
                    touch = t;
                    return true;
                }
            }

            touch = default(Touch);
            return false;
        }

        /// <summary>
        /// Gives false and a zero vector when index is at or past the tap count.
        /// </summary>
        public bool GetTap(int index, out Vector2 tapPosition)
        {
            if (m_taps.Count > index)
            {
                if (m_taps.Count > index)
                {
                    tapPosition = m_taps[index].tapPosition;
                    return true;
                }
                else
                {
                    tapPosition = new Vector2();
                    return false;
                }
            }
            else
            {
                tapPosition = new Vector2();
                return false;
            }
        }

        /// <summary>
        /// Returns the first active pointer whose index matches. Mouse pointers use the button
        /// number and touch pointers the finger id, so mouse button 0 and finger 0 share index 0,
        /// and the earlier one in the list is returned. When nothing matches, it returns false and
        /// a new PointerInfo.
        /// </summary>
        public bool GetPointer(int index, out PointerInfo pointer)
        {
            if (m_pointers.Count > 0)
            {
                for (int i = 0; i < m_pointers.Count; i++)
                {
                    if (m_pointers[i].index == index)
                    {
                        pointer = m_pointers[i];
                        return true;
                    }
                }
                pointer = new PointerInfo();
                return false;
            }
            else
            {
                pointer = new PointerInfo();
                return false;
            }
        }

        #endregion ----------------------------------------------------------------------------------------------------
    }
}
