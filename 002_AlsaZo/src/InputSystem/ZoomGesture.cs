/*
 * Detects a two-finger pinch once per Tick and reports how much the distance between the fingers
 * changed. Tick reads the first two pointers from the PETouch singleton. It rejects the frame and
 * resets the baseline distance unless both pointers exist, at least one moves faster than 1, and
 * their normalized deltas point nearly opposite ways. The first accepted frame only records a
 * baseline. Each later frame compares the physical distance with the previous one to set Value,
 * ZoomOperationType and IsPerforming, which hold until the next Tick.
 */
using UnityEngine;

namespace AlsaZo.InputSystem {
internal class ZoomGesture : PETouchGesture, I_ZoomGesture {
    /// <summary>
    /// Dot products at or above this reject the frame, so only deltas more than about 154 degrees
    /// apart count, as when two fingers move apart or together.
    /// </summary>
    private const float kZoomDot = -0.9f;
    /// <summary>
    /// Zero means no baseline yet; every rejected frame resets it, so a new pinch never compares
    /// against a distance from an earlier one.
    /// </summary>
    private float       prevDistance;

    private float m_ZoomValue = 0f;
    private bool  m_IsActing = false;
    private ZoomOperationType m_ZoomOperationType = ZoomOperationType.None;
    public ZoomOperationType ZoomOperationType {
        get {
            return m_ZoomOperationType;
        }
    }

    public override void Tick(){
        m_IsActing = false;

        var touchInstance = PETouch.Instance;
        var pointerCount  = touchInstance.GetPointerCount();

        m_ZoomOperationType = ZoomOperationType.None;

        if (pointerCount < 2) {
            //idle mode
            m_ZoomValue = 0f;
            prevDistance = 0f;
        }
        else {
            PointerInfo pointer1, pointer2;

            if ((touchInstance.GetPointer(0, out pointer1) == false) ||
                (touchInstance.GetPointer(1, out pointer2) == false)) {
                m_ZoomValue = 0f;
                prevDistance = 0f;
            }
            else if (pointer1.pointerSpeed <= 1f && pointer2.pointerSpeed <= 1f) {
                m_ZoomValue = 0f;
                prevDistance = 0f;
            } 
            else {
                float dot = Vector2.Dot(pointer1.pointerDeltaNormalized, pointer2.pointerDeltaNormalized);

                if (dot >= kZoomDot) {
                    m_ZoomValue = 0f;
                    prevDistance = 0f;
                }
                else {
                    var currentDistance = PEUtils.GetPhysicalDistanceOfScreenSpace(Vector2.Distance(pointer1.pointerPosition, pointer2.pointerPosition));

                    // A zero baseline marks the first accepted frame: it only stores the distance,
                    // and the operation stays None with Value 0.
                    if (Mathf.Approximately(prevDistance, 0f)) {
                        prevDistance = currentDistance;
                        m_ZoomValue = 0f;
                    } else {
                        // Equal distances fall into ZoomOut with a Value of 0.
                        m_ZoomOperationType = currentDistance > prevDistance ? ZoomOperationType.ZoomIn : ZoomOperationType.ZoomOut;
                        if (m_ZoomOperationType == ZoomOperationType.ZoomIn) {
                            // Example: a previous distance of 2 and a current one of 3 give 0.5;
                            // in the ZoomOut branch, 3 shrinking to 2 gives about -0.33.
                            m_ZoomValue = currentDistance/prevDistance - 1;
                        }
                        else if (m_ZoomOperationType == ZoomOperationType.ZoomOut) {
                            m_ZoomValue = currentDistance/prevDistance - 1;
                        }

                        // Moving the baseline each frame makes Value the change since the last
                        // accepted frame, not since the pinch began.
                        prevDistance = currentDistance;
                        m_IsActing = true;
                    }
                }
            }
        }
    }

    public override bool IsPerforming {
        get {
            return m_IsActing;
        }
    }

    public float Value {
        get {
            return m_ZoomValue;
        }
    }
}

}
