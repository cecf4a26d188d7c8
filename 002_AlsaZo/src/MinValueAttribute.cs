/*
 * Attribute holding a minimum and an optional label; each constructor stores the minimum as a
 * float and records whether it was passed as an int or a float.
 */
using UnityEngine;

namespace AlsaZo
{
	public class MinValueAttribute : PropertyAttribute
	{

		public float minValue;
		public valueType _valueType = valueType.Float; 
		/// <summary>
		/// Stays empty unless a labelled constructor is used.
		/// </summary>
		public string label = "";

		public enum valueType
		{
			Float,Int
		}

		public MinValueAttribute (int min)
		{
			minValue = min;
			_valueType = valueType.Int;
		}

		public MinValueAttribute (float min)
		{
			minValue = min;
			_valueType = valueType.Float;
		}

		public MinValueAttribute (string label, int min)
		{
			minValue = min;
			this.label = label;
			_valueType = valueType.Int;
		}

		public MinValueAttribute (string label, float min)
		{
			minValue = min;
			this.label = label;
			_valueType = valueType.Float;
		}
	}
}
