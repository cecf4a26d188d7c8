/*
 * Class-level attribute that carries a description string, set through the constructor and empty
 * by default.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ComponentDescriptionAttribute : PropertyAttribute
    {
        public string description = string.Empty;

        public ComponentDescriptionAttribute(string desc)
        {
            description = desc;
        }
    }
}
