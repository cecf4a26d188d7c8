/*
 * Deactivates the assigned GameObject when this component wakes; an unassigned or destroyed
 * reference is ignored.
 */
using UnityEngine;

namespace AlsaZo
{
    public class DisableAtAwake: MonoBehaviour
    {
        public GameObject disabled;

        void Awake()
        {
            if (disabled)
            {
                disabled.SetActive(false);
            }
        }
    }
}
