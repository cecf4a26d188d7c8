/*
 * Wraps one field or property of a target object for reading and writing by reflection, with
 * isField choosing between targetField and targetProperty. Static properties are accessed with a
 * null instance. UpdateValue caches the current value in lastValue, GetCurrent reads it without
 * caching, and ApplyValue writes a value and then calls onValueChange.
 */
using System;
using System.Reflection;

namespace AlsaZo.UnityNetworking
{
    public class RuntimeSerializableEntity
    {
        public int Index;
        public object targetObject;
        public FieldInfo targetField;
        public PropertyInfo targetProperty;
        public bool isField; // or is property
        public bool isDirty;
        public bool forceDirty;
        /// <summary>
        /// A snapshot refreshed only by UpdateValue; ApplyValue does not change it.
        /// </summary>
        public object lastValue;
        public SyncValueType syncValueType;
        public string name;
        public Action onValueChange = null;

        public void UpdateValue()
        {
            if (isField)
            {
                lastValue = targetField.GetValue(targetObject);
            }
            else
            {
                // Whether the property is static is read from its public getter; GetGetMethod
                // returns null when there is none, so such a property throws here.
                if (targetProperty.GetGetMethod().IsStatic)
                {
                    lastValue = targetProperty.GetValue(null, null);
                }
                else
                {
                    lastValue = targetProperty.GetValue(targetObject, null);
                }
            }
        }

        public object GetCurrent()
        {
            if (isField)
            {
                return targetField.GetValue(targetObject);
            }
            else
            {
                if (targetProperty.GetGetMethod().IsStatic)
                {
                    return targetProperty.GetValue(null, null);
                }
                else
                {
                    return targetProperty.GetValue(targetObject, null);
                }
            }
        }

        public void ApplyValue(object value)
        {
            if (isField)
            {
                // FieldInfo.SetValue ignores targetObject when the field is static.
                targetField.SetValue(targetObject, value);
                if (onValueChange != null) { onValueChange(); }
            }
            else
            {
                // The write path also checks the getter, so a property needs a public getter even
                // when it is only written.
                if (targetProperty.GetGetMethod().IsStatic)
                {
                    targetProperty.SetValue(null, value, null);
                }
                else
                {
                    targetProperty.SetValue(targetObject, value, null);
                }
                // Runs after either kind of write, never on reads.
                if (onValueChange != null) { onValueChange(); }
            }
        }
    }
}
