/*
 * Holds its AudioSource disabled from Start until WaitTime seconds pass, then enables it, delaying
 * any play-on-awake clip.
 */
using AlsaZo.Asyncoroutine;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AudioPlayer : MonoBehaviour {
    [SerializeField]
    private float WaitTime;

    private AudioSource audioSource;

    void Start() {
        audioSource=GetComponent<AudioSource>();
        audioSource.enabled = false;
        StartCoroutine(PlayerAudio());
    }

    private IEnumerator PlayerAudio()
    {
        yield return new WaitForSeconds(WaitTime);
        audioSource.enabled = true;
    }

}
