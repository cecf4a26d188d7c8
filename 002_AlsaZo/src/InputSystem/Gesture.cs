/*
 * Interfaces for touch gestures: each gesture can be switched on or off and reports whether it is
 * performing and how confident the match is. Pan adds a scale, zoom adds a value and an in/out
 * direction, and twist adds a rotation angle with an OnRotate event.
 */
using System;
using UnityEngine;

namespace AlsaZo.InputSystem
{
    public interface I_TouchGesture
    {
        bool Enabled { get; set; }
        bool IsPerforming { get; }

        /// <summary>
        /// The confidence that the sequence of touches is a certain gesture.
        /// </summary>
        float Confidence { get; }
    }

    public interface I_PanGesture : I_TouchGesture
    {
        float PanScale { get; }
    }

    public enum ZoomOperationType { None, ZoomIn, ZoomOut }
    public interface I_ZoomGesture : I_TouchGesture
    {
        float Value { get; }
        ZoomOperationType ZoomOperationType { get; }       
    }


    public interface I_TwistGesture : I_TouchGesture
    {
        event Action<float> OnRotate;

        float RotateAngle { get; }
    }
}       
