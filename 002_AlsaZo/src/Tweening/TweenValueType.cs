using System;
using UnityEngine;

namespace AlsaZo.Tweening
{
    /// <summary>
    /// Base of the tweened values. A started tween registers one step that PETweenManager's
    /// TweenManagerUpdate ticks every frame; the step moves m_Value and raises the update and
    /// complete events with it.
    /// </summary>
    [Serializable]
    public class TweenValueType<T>
    {
        protected T m_Value;
        protected T m_tweenStartValue;
        protected T m_tweenTargetValue;
        protected float m_tweenStartTime;
        protected float m_tweenEndTime;
        protected float m_tweenTotalTime;
        protected bool m_isTweening;

        Action m_CurrentCallback;

        public event Action<T> OnValueUpdated;
        public event Action<T> OnActionComplete;

        public TweenValueType(T value)
        {
            m_Value = value;
        }

        public T Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public float TweenEndTime
        {
            get { return m_tweenEndTime; }
        }

        /// <summary>
        /// Replaces the current per-frame step, so only the latest started tween moves the value.
        /// </summary>
        protected void RegisterCallback(Action callback)
        {
            UnRegisterCurrent();
            // The manager raises TweenManagerUpdate from its Update, so it must exist.
            PETweenExtension.GetTweenManager();
            m_CurrentCallback = callback;
            PETweenManager.TweenManagerUpdate += callback;
        }

        protected void UnRegisterCurrent()
        {
            if (m_CurrentCallback != null)
            {
                PETweenManager.TweenManagerUpdate -= m_CurrentCallback;
                m_CurrentCallback = null;
            }
        }

        protected void InvokeUpdateEvent()
        {
            OnValueUpdated?.Invoke(m_Value);
        }

        protected void InvokeCompleteEvent()
        {
            OnActionComplete?.Invoke(m_Value);
        }

        /// <summary>
        /// Removes every update and complete handler; a running step goes on.
        /// </summary>
        public void ClearCallbacks()
        {
            OnValueUpdated = null;
            OnActionComplete = null;
        }
    }
}
