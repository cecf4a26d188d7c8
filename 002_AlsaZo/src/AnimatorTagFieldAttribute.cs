using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer a state tag of the animator controller, stored as its hash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorTagFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
