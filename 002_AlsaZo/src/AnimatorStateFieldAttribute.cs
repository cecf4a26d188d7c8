using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer a state of the animator controller, stored as its full path hash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorStateFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
