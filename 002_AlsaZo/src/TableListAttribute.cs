/*
 * Defines three field-level PropertyAttribute types whose only job is to carry values that a
 * property drawer can read. TableColumnAttribute holds a column width, and
 * StringDataTargetPropertyAttribute holds a group and an optional default. The last one has no
 * AttributeUsage, so it is not limited to fields.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TableListAttribute : PropertyAttribute
    {
        public TableListAttribute()
        {

        }
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class TableColumnAttribute : PropertyAttribute
    {
        public float Width;
        
        public TableColumnAttribute(float width)
        {
            Width = width;
        }
    }

    public class StringDataTargetPropertyAttribute : PropertyAttribute
    {
        public string Group;
        public string DefaultValue;

        public StringDataTargetPropertyAttribute(string group, string defaultValue = null)
        {
            Group = group;
            DefaultValue = defaultValue;
        }
    }
}
