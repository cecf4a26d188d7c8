/*
 * Exposes one GameObject extension that runs mesh simplification from a settings object.
 * SimplifyMesh gets or adds a MeshSimplify component and copies each setting onto it. It then
 * calls restore, compute data, compute mesh and assign in that order, each honouring
 * includeChildren. Afterwards it optionally removes the simplifier components and marks the object
 * dirty.
 */
using UnityEngine;

namespace AlsaZo.MeshOp
{
    [System.Serializable]
    public class SimplifyMeshParameter
    {
        public bool includeChildren = true;
        /// <summary>
        /// Inspector range is 0 to 1; the value is copied unchanged to m_fVertexAmount, with 0.65
        /// as the default.
        /// </summary>
        [Range(0, 1)]
        public float vertexPercentage = 0.65f;
        public bool useEdgeLength = true;
        public bool curvature = true;
        public bool protectedTexture = true;
        public bool keepBorders = true;
        public bool RemoveSimplifyMeshComponent = true;
    }
    public static class MeshSimplifyExtension
    {
        /// <summary>
        /// simplify mesh
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="simplifyMeshParameter">settings of the simplification</param>
        public static void SimplifyMesh(this GameObject gameObject, SimplifyMeshParameter simplifyMeshParameter)
        {
            SimplifyMeshParameter par = simplifyMeshParameter;
            MeshSimplify simplify = gameObject.GetOrAddComponent<MeshSimplify>();
            simplify.RecurseIntoChildren = par.includeChildren;
            simplify.m_fVertexAmount = par.vertexPercentage;
            simplify.UseEdgeLength = par.useEdgeLength;
            simplify.UseCurvature = par.curvature;
            simplify.ProtectTexture = par.protectedTexture;
            simplify.BLockBorder = par.keepBorders;
            // Called before ComputeData, so the compute steps follow a restore of the original
            // mesh.
            simplify.RestoreOriginalMesh(true, par.includeChildren);
            simplify.ComputeData(par.includeChildren, null);
            simplify.ComputeMesh(par.includeChildren, null);
            simplify.AssignSimplifiedMesh(par.includeChildren);
            // Removal happens only after the simplified mesh has been assigned.
            if (par.RemoveSimplifyMeshComponent)
            {
                gameObject.DestroyComponent<RuntimeMeshSimplifier>();
                gameObject.DestroyComponent<Simplifier>();
                gameObject.DestroyComponent<MeshSimplify>();
            }
            gameObject.SetDirty();
        }
    }
}
