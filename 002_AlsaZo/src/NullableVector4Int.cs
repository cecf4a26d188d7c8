/*
 * Serializable class wrapping a pVector4Int in the NullableValueType base.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [Serializable]
    public class NullableVector4Int : NullableValueType<pVector4Int>
    {
        public NullableVector4Int() { }
        public NullableVector4Int(pVector4Int value) : base(value) { }
        public NullableVector4Int(pVector4Int? value) : base(value) { }

        /// <summary>
        /// Lets a plain pVector4Int be assigned directly; each conversion allocates a new wrapper.
        /// </summary>
        public static implicit operator NullableVector4Int(pVector4Int value)
        {
            return new NullableVector4Int(value);
        }
    }
}
