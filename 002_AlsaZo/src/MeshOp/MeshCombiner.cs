using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace AlsaZo.MeshOp
{
    /// <summary>
    /// Merges the meshes of MeshObjects into one mesh in transform's local space, with one submesh
    /// per material of their renderers; a source's submesh i takes its renderer's material i (the
    /// last one when it has fewer).
    /// </summary>
    public class MeshCombiner
    {
        public enum EPivotMode
        {
            /// <summary>The combined mesh keeps transform's own pivot.</summary>
            Keep
        }

        public class CombineResult
        {
            public Mesh combineMesh;
            /// <summary>In submesh order.</summary>
            public Material[] combineMaterials;
        }

        public MeshFilter[] MeshObjects;
        public EPivotMode PivotMode = EPivotMode.Keep;
        public Transform transform;
        /// <summary>
        /// When set, the result is also put on transform's MeshFilter and MeshRenderer, added if
        /// missing.
        /// </summary>
        public bool CreateComponents;

        public Task<CombineResult> Combine()
        {
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uv = new List<Vector2>();
            var materials = new List<Material>();
            var triangles = new List<List<int>>();
            Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
            foreach (var filter in MeshObjects)
            {
                Mesh mesh = filter.sharedMesh;
                Matrix4x4 toLocal = worldToLocal * filter.transform.localToWorldMatrix;
                int offset = vertices.Count;
                foreach (var vertex in mesh.vertices) vertices.Add(toLocal.MultiplyPoint3x4(vertex));
                foreach (var normal in mesh.normals) normals.Add(toLocal.MultiplyVector(normal).normalized);
                uv.AddRange(mesh.uv);
                Material[] sourceMaterials = filter.GetComponent<Renderer>().sharedMaterials;
                for (int s = 0; s < mesh.subMeshCount; s++)
                {
                    Material material = sourceMaterials[Mathf.Min(s, sourceMaterials.Length - 1)];
                    int slot = materials.IndexOf(material);
                    if (slot < 0)
                    {
                        slot = materials.Count;
                        materials.Add(material);
                        triangles.Add(new List<int>());
                    }
                    foreach (int index in mesh.GetTriangles(s)) triangles[slot].Add(index + offset);
                }
            }

            var combined = new Mesh { name = transform.name + " (Combined)" };
            combined.vertices = vertices.ToArray();
            // Normals and uvs are kept only when every source had them.
            if (normals.Count == vertices.Count) combined.normals = normals.ToArray();
            if (uv.Count == vertices.Count) combined.uv = uv.ToArray();
            combined.subMeshCount = triangles.Count;
            for (int i = 0; i < triangles.Count; i++) combined.SetTriangles(triangles[i].ToArray(), i);

            var result = new CombineResult { combineMesh = combined, combineMaterials = materials.ToArray() };
            if (CreateComponents)
            {
                PEUtils.GetOrAddComponent<MeshFilter>(transform.gameObject).sharedMesh = combined;
                PEUtils.GetOrAddComponent<MeshRenderer>(transform.gameObject).sharedMaterials = result.combineMaterials;
            }
            return Task.FromResult(result);
        }
    }
}
