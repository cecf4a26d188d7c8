/*
 * Draws a line from this object to EndPoint each frame while enableRay is set and EndPoint exists.
 * The line renderer's transform is turned to face EndPoint and its points lie along local forward,
 * so only their distances need setting.
 */
using UnityEngine;

public class RayRenderer : MonoBehaviour
{
    private Transform RaycastOrigin;
    public LineRenderer lineRenderer;
    public bool enableRay;

    public Transform EndPoint;

    // Start is called before the first frame update
    void Start()
    {
        if (RaycastOrigin == null)
        {
            RaycastOrigin = transform;
        }
        lineRenderer.useWorldSpace = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (enableRay && EndPoint != null)
        {
            if ((RaycastOrigin.position - EndPoint.position).magnitude <= 0.25f)
            {
                lineRenderer.positionCount = 2;
                lineRenderer.transform.forward = (EndPoint.position - RaycastOrigin.position).normalized;
                lineRenderer.SetPosition(0, Vector3.zero);
                lineRenderer.SetPosition(1, Vector3.forward * ((EndPoint.position - RaycastOrigin.position).magnitude - 0.01f));
            }
            else
            {
                // Beyond 0.25 units, four points are used: 0, 0.25, distance minus 0.25 and
                // distance minus 0.01. At distance 1 they fall at 0, 0.25, 0.75 and 0.99.
                lineRenderer.positionCount = 4;
                lineRenderer.transform.forward = (EndPoint.position - RaycastOrigin.position).normalized;
                lineRenderer.SetPosition(0, Vector3.zero);
                lineRenderer.SetPosition(1, Vector3.forward * 0.25f);
                lineRenderer.SetPosition(2, Vector3.forward * ((RaycastOrigin.position - EndPoint.position).magnitude - 0.25f));
                lineRenderer.SetPosition(3, Vector3.forward * ((RaycastOrigin.position - EndPoint.position).magnitude - 0.01f));
            }
        }
        
    }
}
