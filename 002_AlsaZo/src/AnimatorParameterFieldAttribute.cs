/*
 * Unity field attribute that records which animator parameter type a field should refer to; the
 * constructor does not set animatorPath, so it stays null unless assigned.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorParameterFieldAttribute : PropertyAttribute {
        public string animatorPath;
        public TargetParameterType targetParameter;
        public AnimatorParameterFieldAttribute(TargetParameterType targetParameterType) {
            targetParameter = targetParameterType;
        }
    }
}
