/*
 * Unity property attribute for enums and fields that carries a label string and a flag marking the
 * field as mandatory.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [System.AttributeUsage(System.AttributeTargets.Enum | System.AttributeTargets.Field)]
    public class LabelAttribute : PropertyAttribute
    {
        public string Label { get; private set; }
        public bool IsMandatoryField = false;
        public LabelAttribute(string label, bool IsMandatoryField = false)
        {
            this.Label = label;
            // The constructor parameter shadows the field, so "this" is required.
            this.IsMandatoryField = IsMandatoryField;
        }
    }
}
