using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer the animator's tags.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorTagFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
