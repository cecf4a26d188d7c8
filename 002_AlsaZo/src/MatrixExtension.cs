/*
 * Re-places a child's pose relative to a matrix and reads the matrix's rotated axes.
 */
using UnityEngine;

namespace AlsaZo
{
    public static class MatrixExtension
    {
        public static Pose GetPoseByHierarchy(this Matrix4x4 TRS, Transform parent, Transform child)
        {
            // Parent-space offset with the parent's scale removed; MultiplyPoint then applies the
            // matrix's scale.
            var localPosition =  parent.transform.InverseTransformPoint(child.position);
            var localRotation = Quaternion.Inverse(parent.rotation) * child.rotation;

            // The child keeps its offset from the parent, now measured from the matrix pose.
            return new Pose(
                TRS.MultiplyPoint(localPosition),
                TRS.rotation * localRotation
            );
        }

        public static Vector3 GetForward(this Matrix4x4 TRS)
        {
            // Uses only the rotation, so translation and scale never change these directions.
            return TRS.rotation * Vector3.forward;
        }
            
        public static Vector3 GetUpward(this Matrix4x4 TRS)
        {
            return TRS.rotation * Vector3.up;
        }

        public static Vector3 GetRightward(this Matrix4x4 TRS)
        {
            return TRS.rotation * Vector3.right;
        }
    }
}
