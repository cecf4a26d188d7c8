/*
 * Combines the listed MeshFilters into one mesh through a MeshCombiner configured with the chosen
 * pivot mode and Root. It then puts the combined mesh and materials on Root, adding a MeshFilter
 * and MeshRenderer there if they are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace AlsaZo.MeshOp
{
    public class MeshCombineBehaviour : MonoBehaviour
    {
        public Transform Root;
        public List<MeshFilter> meshes = new List<MeshFilter>();
        public MeshCombiner.EPivotMode Pivot = MeshCombiner.EPivotMode.Keep;
        /// <summary>
        /// Reused across calls; DoCombine reconfigures it each time.
        /// </summary>
        private MeshCombiner meshCombiner = new MeshCombiner();

        [InspectFunction]
        public async Task DoCombine()
        {
            meshCombiner.MeshObjects = meshes.ToArray();
            meshCombiner.PivotMode = Pivot;
            meshCombiner.transform = Root;
            meshCombiner.CreateComponents = true;
            meshCombiner.CreateComponents = false;
            var results = await meshCombiner.Combine();
            // Runs only after the awaited combine finishes, and needs Root to be set.
            PEUtils.GetOrAddComponent<MeshFilter>(Root.gameObject).sharedMesh = results.combineMesh;
            PEUtils.GetOrAddComponent<MeshRenderer>(Root.gameObject).sharedMaterials = results.combineMaterials;
        }
    }
}
