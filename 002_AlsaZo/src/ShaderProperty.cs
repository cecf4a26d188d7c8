/*
 * Serializes a shader property name and caches its ID from Shader.PropertyToID. The ID field is
 * not serialized, so after deserialization it reads 0 until Initialize or the name setter runs.
 */
using UnityEngine;

namespace AlsaZo{
	[System.Serializable]
	public class ShaderProperty {
		[SerializeField]
		private string m_FieldName;
	
		[System.NonSerialized]
		private int m_FieldID;

		public ShaderProperty(){
		}
		
		public ShaderProperty(string Name)
		{
			m_FieldID = Shader.PropertyToID(Name);
			m_FieldName = Name;
		}
		
		public string ShaderPropertyName
		{
			get { return m_FieldName; }
			set { m_FieldName = value; m_FieldID = Shader.PropertyToID(value); }
		}

		public int FieldID
		{
			get { return m_FieldID; }
		}
		
		public void Initialize()
		{
			m_FieldID = Shader.PropertyToID(m_FieldName);
		}

	}
}
