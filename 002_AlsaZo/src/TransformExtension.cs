using UnityEngine;

namespace AlsaZo
{
    public static class TransformExtension
    {
        /// <summary>
        /// Sets localScale to scale while keeping the world point pivot where it is, as if the
        /// object were scaled about pivot along its own axes.
        /// </summary>
        public static void ScaleAround(this Transform transform, Vector3 pivot, Vector3 scale)
        {
            var parent = transform.parent;
            var localPivot = parent ? parent.InverseTransformPoint(pivot) : pivot;
            var oldScale = transform.localScale;
            // The pivot's offset in the object's own axes grows by the per-axis scale ratio.
            var offset = Quaternion.Inverse(transform.localRotation) * (transform.localPosition - localPivot);
            offset = Vector3.Scale(offset, new Vector3(scale.x / oldScale.x, scale.y / oldScale.y, scale.z / oldScale.z));
            transform.localScale = scale;
            transform.localPosition = localPivot + transform.localRotation * offset;
        }
    }
}
