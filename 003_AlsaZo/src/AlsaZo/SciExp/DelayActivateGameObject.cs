/*
 * Turns game objects on after a delay. Start activates targetGameObject after Delay through
 * WaitForGameTime, and does nothing when no target is set.
 */
using System;
using System.Threading.Tasks;
using AlsaZo.Asyncoroutine;
using UnityEngine;

namespace AlsaZo.SciExp
{
    public class DelayActivateGameObject : MonoBehaviour
    {
        public GameObject targetGameObject;
        public float Delay = 1;

        // Start is called before the first frame update
        async void Start()
        {
            if (targetGameObject == null)
            {
                return;
            }
            await new WaitForGameTime(Delay);
            targetGameObject.SetActive(true);
        }

        public async void DelayActivate(float delayTime)
        {
            // Activates this object, not the target, after delayTime seconds of real time; 1.5
            // becomes 1500 ms.
            await Task.Delay((int)(delayTime*1000));
            gameObject.SetActive(true);
        }

    }
}
