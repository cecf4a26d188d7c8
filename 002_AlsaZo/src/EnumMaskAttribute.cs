using System;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Shows an int field as a mask of the given flags enum, under label.
    /// </summary>
    public class EnumMaskAttribute : PropertyAttribute
    {
        public Type enumType;
        public string label;

        public EnumMaskAttribute(Type enumType, string label)
        {
            this.enumType = enumType;
            this.label = label;
        }
    }
}
