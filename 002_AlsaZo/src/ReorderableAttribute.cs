using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Marks a list field to be drawn as a reorderable list.
    /// </summary>
    public class ReorderableAttribute : PropertyAttribute { }
}
