using System;

namespace AlsaZo
{
    /// <summary>
    /// Marks a method that an inspector can offer as a button.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class InspectFunctionAttribute : Attribute
    {
    }
}
