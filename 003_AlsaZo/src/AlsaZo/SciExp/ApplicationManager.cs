using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using AlsaZo.Asyncoroutine;
using AlsaZo.Audio;
using AlsaZo.Tweening;
using TMPro;
using UnityEngine;
using Ximmerse.RxVRInteraction;
using Debug = UnityEngine.Debug;

namespace AlsaZo.SciExp
{
    public class ApplicationManager : MonoBehaviour
    {
        public float StartDelay = 1f;

        public AudioClip notification_Grab;
        public AudioClip notification_Release;

        void Awake()
        {
            RXInteractionSystem.OnGrabBeginEvent += RXInteractionSystem_OnGrabBeginEvent;
            RXInteractionSystem.OnGranEndEvent += RXInteractionSystem_OnGrabEndEvent;
        }

        void OnDestroy()
        {
            RXInteractionSystem.OnGrabBeginEvent -= RXInteractionSystem_OnGrabBeginEvent;
            RXInteractionSystem.OnGranEndEvent -= RXInteractionSystem_OnGrabEndEvent;
        }

        private void RXInteractionSystem_OnGrabBeginEvent(PlayerHand hand, I_Grabable grabable)
        {
            AudioUtility.Play2DSound(notification_Grab);
        }

        private void RXInteractionSystem_OnGrabEndEvent(PlayerHand hand, I_Grabable grabable)
        {
            AudioUtility.Play2DSound(notification_Release);
        }

        IEnumerator Start()
        {
            yield return null;
            
            #if UNITY_EDITOR
            Debug.Log("Build info: I am Editor");
            #endif
            
            #if UNITY_2021_3_17f1
            Debug.Log("Build info: I am 2021_3_17f1");
            #endif
            
            #if UNITY_2021_3_18f2
            Debug.Log("Build info: I am 2021_3_18f2");
            #endif
            
            #if BUILD_INFO_Editor
            Debug.Log("Build info: BUILD_INFO_Editor");
            #endif

            #if BUILD_INFO_2021_3_17f1
            Debug.Log("Build info: I am 2021_3_17f1");
            #endif
            
            #if BUILD_INFO_2021_3_18f2
            Debug.Log("Build info: I am 2021_3_18f2");
            #endif
            
            #if BUILD_INFO_Main_Controller
            Debug.Log("Build info: I am main controller");
            #endif

            
            SingletonMonobehaviour<ExpSystem>.Instance.StartGame();
        }
    }
}
