/*
 * Non-generic base that lets callers read an element type and a count from any subclass.
 */
using System;

namespace AlsaZo {
	[Serializable]
	public abstract class BaseSerializableHashList {
		public abstract Type ElementType { get; }
		public abstract int GetCount();
	}
}
