using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Field-only marker whose drawer can offer a transition of the animator controller, stored as its user name hash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorTransitionFieldAttribute : PropertyAttribute {
        public string animatorPath;
    }
}
