/*
 * An empty PropertyAttribute subclass that marks a member and carries no data.
 */
using UnityEngine;

namespace AlsaZo
{
    public class TagFieldAttribute : PropertyAttribute { }
}
