// Stand-in for the Ximmerse VR interaction SDK, written for this project: grabbing and touching. The device
// (hand poses, grab and release) is whatever the host sets.
using System;
using UnityEngine;

namespace Ximmerse.RxVRInteraction
{
    public interface I_Grabable
    {
        bool isGrabbed { get; }
    }

    /// <summary>The SDK's interaction events, raised by the hands.</summary>
    public static class RXInteractionSystem
    {
        public static event Action<PlayerHand, I_Grabable> OnGrabBeginEvent;
        public static event Action<PlayerHand, I_Grabable> OnGranEndEvent;
        public static event Action<PlayerHand, I_Grabable> OnGrabUpdateEvent;

        internal static void Raise(Action<PlayerHand, I_Grabable> e, PlayerHand hand, I_Grabable grabable)
        {
            e?.Invoke(hand, grabable);
        }

        internal static void GrabBegin(PlayerHand h, I_Grabable g) { Raise(OnGrabBeginEvent, h, g); }
        internal static void GrabEnd(PlayerHand h, I_Grabable g) { Raise(OnGranEndEvent, h, g); }
        internal static void GrabUpdate(PlayerHand h, I_Grabable g) { Raise(OnGrabUpdateEvent, h, g); }
    }

    /// <summary>An object a hand can pick up while this component is enabled.</summary>
    public class Grabable : MonoBehaviour, I_Grabable
    {
        public event Action<PlayerHand, Grabable> OnGrabBegin;
        public event Action<PlayerHand, Grabable> OnGrabEnd;

        public bool isGrabbed { get; private set; }

        internal void SetGrabbed(PlayerHand hand, bool grabbed)
        {
            isGrabbed = grabbed;
            (grabbed ? OnGrabBegin : OnGrabEnd)?.Invoke(hand, this);
        }
    }

    /// <summary>Marks an object the hands and pointers can touch.</summary>
    public class Touchable : MonoBehaviour { }

    /// <summary>A hand: grabs a Grabable, carries it along with its own moves, and releases it.</summary>
    public class PlayerHand : MonoBehaviour
    {
        Grabable m_Held;
        Matrix4x4 m_HeldOffset;

        /// <summary>The device's grab: false when the object can't be grabbed now.</summary>
        public bool Grab(Grabable grabable)
        {
            if (m_Held != null || grabable == null || !grabable.isActiveAndEnabled || grabable.isGrabbed) return false;
            m_Held = grabable;
            m_HeldOffset = transform.worldToLocalMatrix * grabable.transform.localToWorldMatrix;
            grabable.SetGrabbed(this, true);
            RXInteractionSystem.GrabBegin(this, grabable);
            return true;
        }

        /// <summary>The device's release.</summary>
        public void Release()
        {
            if (m_Held == null) return;
            var held = m_Held;
            m_Held = null;
            held.SetGrabbed(this, false);
            RXInteractionSystem.GrabEnd(this, held);
        }

        void Update()
        {
            if (m_Held == null) return;
            var pose = transform.localToWorldMatrix * m_HeldOffset;
            m_Held.transform.SetPositionAndRotation(pose.MultiplyPoint3x4(Vector3.zero), pose.rotation);
            RXInteractionSystem.GrabUpdate(this, m_Held);
        }
    }

    /// <summary>Keeps the outline's renderers and colour; nothing is drawn.</summary>
    public class Outline : MonoBehaviour
    {
        public Renderer[] renderers = new Renderer[0];
        public Color OutlineColor = Color.white;
    }

    /// <summary>Outlines its object while touched; nothing is drawn.</summary>
    public class OutlineOnTouch : MonoBehaviour { }
}
