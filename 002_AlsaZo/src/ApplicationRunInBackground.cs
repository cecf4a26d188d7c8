/*
 * Copies the flag into Unity's global Application.runInBackground setting on Awake.
 */
using UnityEngine;

namespace AlsaZo
{ 
    public class ApplicationRunInBackground : MonoBehaviour
    {
        [Tooltip("Sets the run in background flag.")] public bool runInBackground = true;

        void Awake()
        {
            SetRunInBackground();
        }

        /// <summary>
        /// Call again to reapply a changed flag.
        /// </summary>
        public void SetRunInBackground()
        {
            Application.runInBackground = runInBackground;
        }
    }
}
