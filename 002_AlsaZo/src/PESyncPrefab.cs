/*
 * In the editor outside play mode, Awake gives the component a random UniqueID while it is still
 * zero; the context menu entry rerolls it at any time.
 */
using UnityEngine;

namespace AlsaZo
{
    [ExecuteInEditMode]
    public class PESyncPrefab : MonoBehaviour
    {
        public int UniqueID = 0;

        void Awake()
        {
            if (UniqueID == 0 && Application.isEditor && !Application.isPlaying)
            {
                UniqueID = Random.Range(int.MinValue, int.MaxValue);
            }
        }

        [ContextMenu("Refresh Unique ID")]
        public void RefreshUniqueID()
        {
            UniqueID = Random.Range(int.MinValue, int.MaxValue);
        }
    }
}
