/*
 * Keeps a type's full name and assembly name as serialized strings and resolves them to a
 * System.Type lazily by a name search. The tryGetType flag makes the lookup run only once and
 * caches its result, including a failure. A failure is logged once, and later reads return null.
 * The type getter searches by name only, while Initialize also passes the assembly name, so
 * whichever runs first decides the cached result.
 */
using System;

using AlsaZo.Reflection;

using UnityEngine;

namespace AlsaZo {
	[Serializable]
	public class SerializableType {
		public bool IsMonoScriptType
		{
			get
			{
				return m_IsMonoScriptType;
			}
		}

		[SerializeField]
		TextAsset m_MonoScript;

		[SerializeField]
		string m_TypeFullName;
		[SerializeField]
		string m_AssemblyName;

		Type m_Type;

		[SerializeField]
		bool m_IsMonoScriptType = true;

		bool tryGetType = false;

		public Type type
		{
			get
			{
				if( !tryGetType ){
		            m_Type = PEReflectionUtility.SearchTypeByName(m_TypeFullName);
		            tryGetType = true;
			        if (m_Type == null) Debug.LogErrorFormat("SerializableType not found : {0} / {1}",m_TypeFullName,m_AssemblyName);
		            return m_Type;
		        }else{
		            return m_Type;
		        }
			}
		}

		public void Initialize()
		{
			if( !tryGetType ){
	            m_Type = PEReflectionUtility.SearchTypeByName(m_TypeFullName,m_AssemblyName);
	            tryGetType = true;
		        if (m_Type == null) Debug.LogErrorFormat("SerializableType not found : {0} / {1}",m_TypeFullName,m_AssemblyName);
	        }
		}
	}
}
