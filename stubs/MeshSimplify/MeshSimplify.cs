// Stand-in for the mesh simplifier asset, written for this project: only what the project's files call. A plain
// stand-in: the settings are kept but not weighed, and ComputeMesh keeps the first m_fVertexAmount share of each
// mesh's vertices and the triangles made of those alone, instead of collapsing edges.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshSimplify : MonoBehaviour
{
    public bool RecurseIntoChildren;
    public float m_fVertexAmount = 1f;
    public bool UseEdgeLength = true;
    public bool UseCurvature = true;
    public bool ProtectTexture = true;
    public bool BLockBorder = true;

    readonly Dictionary<MeshFilter, Mesh> m_OriginalMeshes = new Dictionary<MeshFilter, Mesh>();
    readonly Dictionary<MeshFilter, Mesh> m_SimplifiedMeshes = new Dictionary<MeshFilter, Mesh>();

    MeshFilter[] Targets(bool recurseIntoChildren)
    {
        return recurseIntoChildren ? GetComponentsInChildren<MeshFilter>() : GetComponents<MeshFilter>();
    }

    /// <summary>Puts the original meshes back; with bDeleteData the computed data is dropped too.</summary>
    public void RestoreOriginalMesh(bool bDeleteData, bool bRecurseIntoChildren)
    {
        foreach (var filter in Targets(bRecurseIntoChildren))
        {
            if (m_OriginalMeshes.TryGetValue(filter, out var original)) filter.sharedMesh = original;
        }
        if (bDeleteData)
        {
            m_OriginalMeshes.Clear();
            m_SimplifiedMeshes.Clear();
        }
    }

    /// <summary>Takes note of each mesh and gives its object a Simplifier.</summary>
    public void ComputeData(bool bRecurseIntoChildren, Simplifier.ProgressDelegate progress = null)
    {
        foreach (var filter in Targets(bRecurseIntoChildren))
        {
            if (!m_OriginalMeshes.ContainsKey(filter)) m_OriginalMeshes[filter] = filter.sharedMesh;
            if (filter.GetComponent<Simplifier>() == null) filter.gameObject.AddComponent<Simplifier>();
        }
    }

    public void ComputeMesh(bool bRecurseIntoChildren, Simplifier.ProgressDelegate progress = null)
    {
        foreach (var filter in Targets(bRecurseIntoChildren))
        {
            if (!m_OriginalMeshes.TryGetValue(filter, out var source)) continue;
            int kept = Mathf.RoundToInt(source.vertexCount * Mathf.Clamp01(m_fVertexAmount));
            var mesh = new Mesh { name = source.name + " (Simplified)" };
            mesh.vertices = source.vertices.Take(kept).ToArray();
            mesh.normals = source.normals.Take(kept).ToArray();
            mesh.uv = source.uv.Take(kept).ToArray();
            mesh.subMeshCount = source.subMeshCount;
            for (int s = 0; s < source.subMeshCount; s++)
            {
                int[] t = source.GetTriangles(s);
                var triangles = new List<int>();
                for (int i = 0; i < t.Length; i += 3)
                {
                    if (t[i] < kept && t[i + 1] < kept && t[i + 2] < kept) triangles.AddRange(new[] { t[i], t[i + 1], t[i + 2] });
                }
                mesh.SetTriangles(triangles.ToArray(), s);
            }
            m_SimplifiedMeshes[filter] = mesh;
        }
    }

    public void AssignSimplifiedMesh(bool bRecurseIntoChildren)
    {
        foreach (var filter in Targets(bRecurseIntoChildren))
        {
            if (m_SimplifiedMeshes.TryGetValue(filter, out var mesh)) filter.sharedMesh = mesh;
        }
    }
}

/// <summary>The per-object simplification data.</summary>
public class Simplifier : MonoBehaviour
{
    public delegate void ProgressDelegate(string strTitle, string strProgressMessage, float fT);
}

/// <summary>Simplifies at run time; nothing in this stand-in adds it.</summary>
public class RuntimeMeshSimplifier : MonoBehaviour
{
}
