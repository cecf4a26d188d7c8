/*
 * Lets callers read key type, value type and count without generics.
 */
using System;

namespace AlsaZo {
	[Serializable]
	public abstract class BaseSerializableDictionary {
		public abstract Type KeyType { get; }
		public abstract Type ValueType { get; }
		public abstract int GetCount();
	}
}
