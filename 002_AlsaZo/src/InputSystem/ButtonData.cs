/*
 * Contracts for named virtual buttons: I_ButtonRuntimeInfo exposes one button's state flags, float
 * value and event timestamps, while I_KeyInput holds the registered buttons, adds, removes and
 * remaps them by name, and looks them up.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace AlsaZo.InputSystem
{
    public interface I_ButtonRuntimeInfo
    {
        string Name { get; }

        bool IsClick { get; }
        bool IsDoubleClick { get; }
        bool IsDown { get; }
        bool IsUp { get; }
        bool IsPressing { get; }
        bool IsLongHeld { get; }
        float Value { get; }

        /// <summary>
        /// Moments of the last press, release, click and double click, held as DateTime rather than
        /// float seconds.
        /// </summary>
        DateTime PressDownTime { get; }
        DateTime ReleaseTime { get; }
        DateTime ClickTime { get; }
        DateTime DoubleClickTime { get; }
    }


    public interface I_KeyInput
    {
        IReadOnlyList<I_ButtonRuntimeInfo> Buttons { get; }

        int ButtonCount { get; }

        //add button
        bool RegisterButton(RegisterButton registerButton);

        //remove button
        bool UnregisterButton(string buttonName);

        void UnregisterAllButtons();

        //update button key mapping
        bool UpdateButtonKey(string buttonName, KeyCode key, KeyCode? altKey);

        //get button
        I_ButtonRuntimeInfo GetButton(string buttonName);
    }
}
