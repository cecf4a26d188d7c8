using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer the animator's states.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorStateFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
