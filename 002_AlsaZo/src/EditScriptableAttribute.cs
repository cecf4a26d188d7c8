/*
 * Empty field marker derived from PropertyAttribute, holding no settings of its own.
 */
using UnityEngine;

namespace AlsaZo
{
    public class EditScriptableAttribute : PropertyAttribute
    {
        public EditScriptableAttribute()
        {

        }
    }
}
