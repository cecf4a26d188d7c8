/*
 * Maps enum values to Unity objects through a serialized list of string keys paired with objects.
 * Lookups treat keys as the enum's numeric value written in decimal. A lookup by enum therefore
 * survives renaming an enum member but not renumbering it. Every Get overload scans the list from
 * the start and casts the first matching value to T. Each returns null when no key matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace AlsaZo
{
    [System.Serializable]
    public class Enum2UnityObjectMapper
    {

    	/// <summary>
    	/// Unity does not serialize System.Type fields, so these are not saved along with the list.
    	/// </summary>
    	public Type enumTypeRef=null;
    	public Type unityObjTypeRef=null;

        public bool editorFoldout = true;

        [System.Serializable]
        public class EnumObjectValuePair
        {
	    	[SerializeField]
	        public string key;
	        [SerializeField]
	        public UnityEngine.Object value;

	        public EnumObjectValuePair(){
	        }

	        public EnumObjectValuePair(string key, UnityEngine.Object value){
	        	this.key = key;
	        	this.value = value;
	        }
        }

        [SerializeField]
        public List<EnumObjectValuePair> list = new List<EnumObjectValuePair>();

        public Enum2UnityObjectMapper(Type EnumType,Type unityObjectType){
        	enumTypeRef = EnumType;
        	unityObjTypeRef = unityObjectType;
		}

        public T Get<T>(Enum _enum) where T : UnityEngine.Object
        {
            for (int i = 0; i < list.Count; i++)
            {
                // An enum member with value 3 becomes "3" here, whatever the member's name.
                string enumKey = Convert.ToInt64(_enum).ToString();
                // Throws InvalidCastException when the stored object is not a T; a null stored
                // value returns null.
                if (list[i].key == enumKey) return (T)list[i].value;
            }
            return null;
        }

        public T Get<T>(string key) where T : UnityEngine.Object
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].key == key) return (T)list[i].value;
            }
            return null;
        }

        public T Get<T>(int key) where T : UnityEngine.Object
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Parsing normalizes stored keys, so "03" matches 3 and a null key reads as 0, but
                // a key that is not a decimal integer throws FormatException.
                string storedKey = Convert.ToInt64(list[i].key).ToString();
                if (storedKey == key.ToString()) return (T)list[i].value;
            }
            return null;
        }
    }
}
