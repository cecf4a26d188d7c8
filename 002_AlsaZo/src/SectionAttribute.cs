/*
 * A field-only PropertyAttribute that stores the string given to its constructor as SectionName.
 */
using UnityEngine;

namespace AlsaZo
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SectionAttribute : PropertyAttribute
    {
        public string SectionName = string.Empty;

        public SectionAttribute(string groupName)
        {
            this.SectionName = groupName;
        }
    }
}
