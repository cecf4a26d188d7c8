using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// The prefabs a client can create when the host spawns a synced instance, found by
    /// PESyncPrefab.UniqueID.
    /// </summary>
    [CreateAssetMenu(menuName = "AlsaZo/PESync Prefab Database")]
    public class PESyncPrefabDatabase : ScriptableObject
    {
        public List<PESyncPrefab> Prefabs = new List<PESyncPrefab>();

        /// <summary>
        /// The first prefab with this id, or null when none has it.
        /// </summary>
        public PESyncPrefab GetPrefab(int uniqueID)
        {
            for (int i = 0; i < Prefabs.Count; i++)
            {
                if (Prefabs[i] != null && Prefabs[i].UniqueID == uniqueID)
                {
                    return Prefabs[i];
                }
            }
            return null;
        }
    }
}
