/*
 * Runs an intro step before the scene proper. Awake shows the pre-start objects and meshes, hides
 * the start-scene objects, components and bone objects, disables the trigger collider and
 * highlight, and starts WaitHit. After the audio clip's length, the collider and highlight turn
 * on, and any trigger entry restarts director from the beginning. Fifteen seconds later,
 * StartDirector switches every list to its start-scene state, enables SystemDirector and raises
 * reset. Once SystemDirector's duration has passed, it switches back from bones to meshes and
 * hides Text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using System;

public class EarPreStartOperation : MonoBehaviour
{
    public List<GameObject> preStartObj;
    public List<GameObject> StartSceneObj;
    public List<MonoBehaviour> StartSceneComp;
    public PlayableDirector SystemDirector;
    public PlayableDirector director;
    public Collider col;

    public GameObject Highlight;

    public AudioSource audio;
    [SerializeField]
    private List<GameObject> Meshes = new();
    [SerializeField]
    private List<GameObject> bone = new();

    /// <summary>
    /// Static, so subscribers such as SwitchMat share one event across all instances; the ?. skips
    /// the call when nothing is subscribed.
    /// </summary>
    public static Action reset;

    public GameObject Text;


    private void Awake()
    {
        col.enabled = false;
        Highlight.SetActive(false);
        foreach (var item in preStartObj)
        {
            item.SetActive(true);
        }
        foreach (var item in StartSceneObj)
        {
            item.SetActive(false);
        }
        foreach (var item in StartSceneComp)
        {
            item.enabled = false;
        }
        foreach (var mesh in Meshes)
        {
            mesh.SetActive(true);
        }
        foreach (var item in bone)
        {
            item.SetActive(false);
        }
        StartCoroutine(WaitHit());
    }

    private IEnumerator WaitHit()
    {
        yield return new WaitForSeconds(audio.clip.length);
        col.enabled = true;
        Highlight.SetActive(true);
        // The switch to the start scene comes 15 seconds after the collider opens, however many
        // times it was touched.
        yield return new WaitForSeconds(15);
        StartDirector();
    }

    /// <summary>
    /// Any collider entering restarts director; there is no check on which object it is.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        playDirector();
    }

    private void playDirector()
    {
        director.Stop();
        director.initialTime = 0;
        director.Play();

        
    }

    private void StartDirector()
    {
        director.Stop();
        col.enabled = false;
        Highlight.SetActive(false);
        foreach (var item in preStartObj)
        {
            item.SetActive(false);
        }
        foreach (var item in StartSceneObj)
        {
            item.SetActive(true);
        }
        foreach (var item in StartSceneComp)
        {
            item.enabled = true;
        }
        foreach (var mesh in Meshes)
        {
            mesh.SetActive(false);
        }
        foreach (var item in bone)
        {
            item.SetActive(true);
        }
        SystemDirector.initialTime = 0;
        SystemDirector.enabled = true;
        reset?.Invoke();
        StartCoroutine(SwitchBone());
    }

    private IEnumerator SwitchBone()
    {
        // PlayableDirector.duration is a double in seconds, so it is cast to float for
        // WaitForSeconds.
        yield return new WaitForSeconds((float)SystemDirector.duration);
        foreach (var mesh in Meshes)
        {
            mesh.SetActive(true);
        }
        foreach (var item in bone)
        {
            item.SetActive(false);
        }
        Text.SetActive(false);
    }
}
