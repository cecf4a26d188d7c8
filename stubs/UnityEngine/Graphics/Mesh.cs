// Stand-in for Unity, written for this project: Mesh (vertex data and per-submesh triangle lists) and MeshFilter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        readonly List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = (Vector2[])value.Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }

        /// <summary>All submeshes' triangles in order.</summary>
        public int[] triangles
        {
            get { return m_SubMeshes.SelectMany(t => t).ToArray(); }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                if (value < m_SubMeshes.Count) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        /// <summary>
        /// Unity logs an error for an out-of-range submesh or for indices past vertexCount; this
        /// stub throws for the first and checks no indices.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            m_SubMeshes[submesh] = (int[])triangles.Clone();
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
    }

    public sealed partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
