/*
 * Collects in Awake every ResetComponent under this object, inactive ones included, and ResetChild
 * calls ResetChildPose on each. The list is fixed at Awake, so components added later are not
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using AlsaZo;
using AlsaZo.SciExp;

public class ResetGameObject : MonoBehaviour
{
    private List<GameObject> gameObjects = new List<GameObject>();

    private List<ResetComponent> resetComponents = new List<ResetComponent>();

    void Awake()
    {
        transform.ForEachChildren(t => gameObjects.Add(t.gameObject));

        GetComponentsInChildren(true, resetComponents);
    }

    void Start()
    {

    }

    [InspectFunction]
    public void ResetChild()
    {
        foreach (ResetComponent child in resetComponents)
        {
            child.ResetChildPose();

        }

    }
}
