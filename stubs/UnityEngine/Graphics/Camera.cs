// Stand-in for Unity, written for this project: Camera (perspective projection from its field of view or a set
// matrix, OpenGL camera space looking down -z, viewport conversions) and GeometryUtility's frustum planes.
namespace UnityEngine
{
    public sealed partial class Camera : Behaviour
    {
        float m_Aspect = -1f;
        bool m_CustomProjection;
        Matrix4x4 m_Projection;

        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>Width over height: the screen's until set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
            set { m_Aspect = value; }
        }

        /// <summary>Derived from fieldOfView, aspect and the clip planes until a matrix is assigned.</summary>
        public Matrix4x4 projectionMatrix
        {
            get { return m_CustomProjection ? m_Projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { m_Projection = value; m_CustomProjection = true; }
        }

        /// <summary>World to camera space: the transform without scale, z flipped so the camera looks down -z.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        /// <summary>x, y in 0..1 of the view; z is the distance in front of the camera in world units.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near = ViewportToCamera(position, -1f), far = ViewportToCamera(position, 1f);
            Vector3 v = Vector3.LerpUnclamped(near, far, (-position.z - near.z) / (far.z - near.z));
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(v);
        }

        /// <summary>From the near plane through the viewport point; z is ignored.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Matrix4x4 toWorld = worldToCameraMatrix.inverse;
            Vector3 near = toWorld.MultiplyPoint3x4(ViewportToCamera(position, -1f));
            Vector3 far = toWorld.MultiplyPoint3x4(ViewportToCamera(position, 1f));
            return new Ray(near, far - near);
        }

        Vector3 ViewportToCamera(Vector3 viewport, float clipDepth)
        {
            return projectionMatrix.inverse.MultiplyPoint(new Vector3(viewport.x * 2f - 1f, viewport.y * 2f - 1f, clipDepth));
        }
    }

    public static partial class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }

        /// <summary>Left, right, bottom, top, near, far; normals point into the frustum.</summary>
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            Matrix4x4 m = camera.projectionMatrix * camera.worldToCameraMatrix;
            Vector4 w = m.GetRow(3);
            for (int i = 0; i < 6; i++)
            {
                Vector4 p = i % 2 == 0 ? w + m.GetRow(i / 2) : w - m.GetRow(i / 2);
                float length = new Vector3(p.x, p.y, p.z).magnitude;
                planes[i] = new Plane(new Vector3(p.x, p.y, p.z), p.w / length);
            }
        }
    }
}
