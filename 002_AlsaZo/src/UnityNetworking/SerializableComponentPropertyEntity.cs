/*
 * Serializable settings for one member of a component: its name, whether it is a field or a
 * property, an enableSerialization switch, its SyncValueType and a parameterless UnityEvent. Field
 * initializers supply the defaults that the parameterless constructor keeps: an empty name,
 * enabled, field and Bool.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AlsaZo.UnityNetworking
{
    [Serializable]
    public class SerializableComponentPropertyEntity
    {
        [SerializeField] public string fieldName = string.Empty;
        [SerializeField] public bool enableSerialization = true;
        [SerializeField] public bool isField = true;
        [SerializeField] public SyncValueType syncValueType = SyncValueType.Bool;
        [SerializeField] public UnityEvent onValueChange = new UnityEvent();


        public SerializableComponentPropertyEntity() { }

        public SerializableComponentPropertyEntity(string fieldName, bool enabled, bool isField, SyncValueType syncValueType)
        {
            this.fieldName = fieldName;
            this.enableSerialization = enabled;
            this.isField = isField;
            this.syncValueType = syncValueType;
        }
    }
}
