#region Header

/**
 * PropertyMetadata.cs
 *   Stores information about JSON object properties for reflection.
 **/

#endregion


using System;
using System.Reflection;


namespace AlsaZo.LitJson {
	/// <summary>
	/// IsField tells whether Info is a FieldInfo or a PropertyInfo, which changes how the value is
	/// read and written.
	/// </summary>
	internal struct PropertyMetadata {
        public MemberInfo Info;
		public bool       IsField;
        public Type       Type;
	}
}
