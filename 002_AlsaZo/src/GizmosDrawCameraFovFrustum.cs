using UnityEngine;
//
// Draw field of view frustum of camera
// attach it to draw the view frustum in Scene view
//
namespace AlsaZo
{
    /// <summary>
    /// Draws the camera's view volume as lines, in the editor through OnDrawGizmos and during play
    /// when DrawAtRuntime is set.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class GizmosDrawCameraFovFrustum : MonoBehaviour
    {
        public bool DrawAtRuntime;
        public bool Draw = true;
        public Color color = Color.red;

        /// <summary>
        /// Solves for the single point lying on all three planes; parallel planes make the dot
        /// product zero and the result non-finite.
        /// </summary>
        Vector3 ThreePlaneIntersection(Plane p1, Plane p2, Plane p3)
        {//get the intersection point of 3 planes
            return ((-p1.distance * Vector3.Cross(p2.normal, p3.normal)) +
            (-p2.distance * Vector3.Cross(p3.normal, p1.normal)) +
            (-p3.distance * Vector3.Cross(p1.normal, p2.normal))) /
            (Vector3.Dot(p1.normal, Vector3.Cross(p2.normal, p3.normal)));
        }

        void DrawFrustum(Camera cam)
        {
            Vector3[] nearCorners = new Vector3[4];
            Vector3[] farCorners = new Vector3[4];

            // Unity returns planes as left, right, bottom, top, near, far, so after the swap the
            // side planes run left, bottom, right, top around the frustum.
            Plane[] camPlanes = GeometryUtility.CalculateFrustumPlanes(cam);
            //get planes from frustum
            //swap planes so that the four side planes are ordered around the frustum
            Plane temp = camPlanes[1];
            camPlanes[1] = camPlanes[2];
            camPlanes[2] = temp;

            //
            // get the four corners of both end planes using three planes
            //
            for (int i = 0; i < 4; i++)
            {
                // Plane index 4 is near and 5 is far as returned by Unity.
                nearCorners[i] = ThreePlaneIntersection(camPlanes[4],
                                                       camPlanes[i],
                                                       camPlanes[(i + 1) % 4]);
                farCorners[i] = ThreePlaneIntersection(camPlanes[5],
                                                        camPlanes[i],
                                                        camPlanes[(i + 1) % 4]);
            }

            //draw near and far plane and four edges
            for (int j = 0; j < 4; j++)
            {
                PEDraw.DrawLine(nearCorners[j], nearCorners[(j + 1) % 4], color, 0);
                PEDraw.DrawLine(farCorners[j], farCorners[(j + 1) % 4], color, 0);
                // This line joins matching corners of the two ends, giving the four side edges.
                PEDraw.DrawLine(nearCorners[j], farCorners[j], color, 0);
            }
        }

        public void Update()
        {
            if (DrawAtRuntime)
                DrawFrustum(GetComponent<Camera>());
        }

        public void OnDrawGizmos()
        {
            if (Draw == false)
                return;

            Camera cam = GetComponent<Camera>();

            DrawFrustum(cam);
        }
    }
}
