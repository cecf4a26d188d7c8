using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer the animator's transitions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorTransitionFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
