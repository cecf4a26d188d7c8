/*
 * Contract for a pointer input source that covers both touch and mouse, as PointerInfo's source
 * field shows. It has settable tap, move and long-hold thresholds and gives indexed access to the
 * current pointers. It raises events for taps and for each pointer's begin, update, end and long
 * stay, and exposes pan, zoom and twist gestures that can be switched on or off.
 */
using UnityEngine;

namespace AlsaZo.InputSystem
{
    public interface I_Touch
    {
        float TapThresholdTime { get; set; }
        float MoveThreshold { get; set; }
        float LongHeldThresholdTime { get; set; }

        int GetPointerCount();
        /// <summary>
        /// The bool result reports the lookup; the pointer's data comes back through the out
        /// parameter.
        /// </summary>
        bool GetPointer(int index, out PointerInfo pointer);

        event System.Action<I_TapInfo> OnTap;

        //"Start, Update,Exit"                             
        event System.Action<PointerInfo> OnPointerBegan;
        event System.Action<PointerInfo> OnPointerUpdate;
        event System.Action<PointerInfo> OnPointerEnd;

        //pointers which hold on an place for a period of time 
        event System.Action<PointerInfo> OnPointerLongStay;
        I_PanGesture PanGesture { get; }
        I_ZoomGesture ZoomGesture { get; }
        I_TwistGesture TwistGesture { get; }
        bool HasTap { get; }
        I_TapInfo DefaultTap { get; }
        int GetTapCount();
        I_TapInfo GetTap(int index);
        bool EnableTwistGesture { get; set; }
        bool EnableZoomGesture { get; set; }
        bool EnablePanGesture { get; set; }
    }
}
