/*
 * While enabled, swaps this renderer's shared material to mat, aims ray at the parent transform
 * and shows the object's name in tm. Reset runs on disable or when EarPreStartOperation raises
 * reset. It restores the saved material, hides the ray and clears the text.
 */
using Ximmerse.RxVRInteraction;
using UnityEngine;
using AlsaZo.SciExp;

public class SwitchMat : MonoBehaviour
{
    [SerializeField]
    private Material mat;
    [SerializeField]
    private TextMesh tm;
    private Material oldmat;

    public RayRenderer ray;

    void OnEnable()
    {
        oldmat = GetComponent<Renderer>().sharedMaterial;
        GetComponent<Renderer>().sharedMaterial = mat;
        EarPreStartOperation.reset += Reset;

        ray.EndPoint = transform.parent;
        ray.enableRay = true;
        ray.lineRenderer.enabled = true;
        tm.text = name;
    }

    private void OnDisable()
    {
        Reset();
        EarPreStartOperation.reset -= Reset;
    }

    private void Reset()
    {
        GetComponent<Renderer>().sharedMaterial = oldmat;
        ray.EndPoint = null;
        ray.enableRay = false;
        ray.lineRenderer.enabled = false;
        tm.text = "";
    }


}
