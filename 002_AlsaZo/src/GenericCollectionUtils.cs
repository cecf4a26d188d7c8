using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Helpers for lists of engine objects.
    /// </summary>
    public static class GenericCollectionUtils
    {
        /// <summary>
        /// Removes null entries and destroyed objects, which compare equal to null.
        /// </summary>
        public static void ClearNull<T>(List<T> list) where T : Object
        {
            list.RemoveAll(item => item == null);
        }
    }
}
