/*
 * Builds perspective projection matrices for Unity cameras from field-of-view angles, near-plane
 * sizes, physical screen size or four screen corners, and reads near-plane sizes, far-plane sizes,
 * angles and clip distances back out of matrices. The perspective builders write the same
 * symmetric layout, m[0,0] and m[1,1] for horizontal and vertical spread, m[2,2] and m[2,3] for
 * depth and m[3,2] = -1. The corner-based builder adds off-axis terms m[0,2] and m[1,2]. The
 * readers invert that layout. Frustum helpers either cast viewport rays or fill one static
 * six-plane buffer, which each call overwrites.
 */
using UnityEngine;
namespace AlsaZo
{
    public static class CameraExtension
    {
        /// <summary>
        /// set fov
        /// </summary>
        public static void SetCameraFov(this Camera camera, float hFov, float vFov)
        {
            //original: http://docs.unity3d.com/ScriptReference/Camera-projectionMatrix.html
            Matrix4x4 m = Matrix4x4.zero;

            float near = camera.nearClipPlane;
            float far = camera.farClipPlane;

            // Near-plane width is 2·tan(hFov/2)·near; for hFov 90 and near 1 that is 2, so m[0,0]
            // below becomes 2·1/2 = 1.
            float size_x = 2 * Mathf.Tan(Mathf.Deg2Rad * (hFov / 2)) * near;
            float size_y = 2 * Mathf.Tan(Mathf.Deg2Rad * (vFov / 2)) * near;

            // m[0,0] reduces to 1/tan(hFov/2), so near cancels out; an hFov of 0 makes size_x zero
            // and the scale infinite.
            m[0, 0] = 2 * near / size_x;
            m[1, 1] = 2 * near / size_y;

            // These terms map view depth -near to -1 and -far to +1 after the divide by w; near 1
            // and far 100 give m[2,2] = -101/99 ≈ -1.02 and m[2,3] = -200/99 ≈ -2.02. Equal near
            // and far divide by zero.
            m[2, 2] = -(far + near) / (far - near);
            m[2, 3] = -(2 * far * near) / (far - near);
            // m[3,2] = -1 puts the negated view-space z into w for the perspective divide; every
            // other entry stays zero, so the frustum is centred on the view axis.
            m[3, 2] = -1;

            // Once projectionMatrix is assigned, the camera stops rebuilding it from its own
            // fieldOfView until ResetProjectionMatrix is called.
            camera.projectionMatrix = m;
        }

        /// <summary>
        /// get camera fov
        /// </summary>
        public static void GetCameraFov(this Camera camera, out float hFov, out float vFov)
        {
            float near = camera.nearClipPlane;

            Matrix4x4 m = camera.projectionMatrix;

            // Inverts SetCameraFov: size_x = 2·near/m[0,0], so the angle below is 2·atan(1/m[0,0])
            // and near cancels; m[0,0] = 1 gives 90 degrees. Off-centre terms m[0,2] and m[1,2]
            // are not read.
            float size_x = 2 * near / m[0, 0];
            float size_y = 2 * near / m[1, 1];

            hFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(size_x / 2, near);
            vFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(size_y / 2, near);
        }

        public static Matrix4x4 GetCameraProjectionMatrix(float near, float far, float hFov, float vFov)
        {
            // Builds the same matrix as SetCameraFov, from explicit clip distances instead of a
            // camera.
            Matrix4x4 m = Matrix4x4.zero;
            
            float size_x = 2 * Mathf.Tan(Mathf.Deg2Rad * (hFov / 2)) * near;
            float size_y = 2 * Mathf.Tan(Mathf.Deg2Rad * (vFov / 2)) * near;

            m[0, 0] = 2 * near / size_x;
            m[1, 1] = 2 * near / size_y;

            m[2, 2] = -(far + near) / (far - near);
            m[2, 3] = -(2 * far * near) / (far - near);

            m[3, 2] = -1;

            return m;
        }

        public static Matrix4x4 GetCameraProjectionMatrixByCorners(Vector3 bottomLeft, Vector3 bottomRight, Vector3 topLeft, Vector3 topRight, Vector3 cameraPosition, float near, float far)
        {
            // vr and vu are the screen's unit right and up axes taken from its corners, and vn,
            // their cross product, is the screen normal; vu is not made perpendicular to vr, so
            // the corners are expected to form a rectangle.
            var vr = (bottomRight - bottomLeft).normalized;
            var vu = (topLeft - bottomLeft).normalized;
            var vn = Vector3.Cross(vr, vu).normalized;

            // Eye-to-corner vectors: va for bottom-left, vb for bottom-right, vc for top-left.
            Vector3 va = bottomLeft - cameraPosition;
            Vector3 vb = bottomRight - cameraPosition;
            Vector3 vc = topLeft - cameraPosition;



            // Compute the distance from the eye to the near and far planes.
            var n = near;
            var f = far;

            // Find the distance from the eye to the screen plane.
            var distance = Vector3.Dot(va, vn);

            // Find the extent of the perpendicular projection.
            var l = Vector3.Dot(vr, va) * n / distance;
            // l and r are the corners' offsets along vr scaled down to the near plane by
            // n/distance; an eye 1 unit in front of the centre of a 2-unit-wide screen with n =
            // 0.1 gives l = -0.1 and r = 0.1. A distance of 0, the eye in the screen plane,
            // divides by zero.
            var r = Vector3.Dot(vr, vb) * n / distance;
            // b and t do the same along vu, using bottom-left for b and top-left for t.
            var b = Vector3.Dot(vu, va) * n / distance;
            var t = Vector3.Dot(vu, vc) * n / distance;


            // new Matrix4x4() starts all zero. Extents are measured along vr and vu, so the matrix
            // assumes view coordinates whose axes follow the screen.
            Matrix4x4 projMat = new Matrix4x4();
            projMat[0, 0] = 2.0f * n / (r - l);
            // m[0,2] and m[1,2] shift the frustum when the eye is off the screen's centre; with l
            // = -r and b = -t they are 0 and the matrix matches the symmetric builders.
            projMat[0, 2] = (r + l) / (r - l);
            projMat[1, 1] = 2.0f * n / (t - b);
            projMat[1, 2] = (t + b) / (t - b);
            // (f+n)/(n-f) and 2fn/(n-f) equal the depth terms of the other builders, written with
            // n-f as the denominator.
            projMat[2, 2] = (f + n) / (n - f);
            projMat[2, 3] = (2.0f * f * n) / (n - f);
            projMat[3, 2] = -1;

            return projMat;
        }

        public static Matrix4x4 GetCameraProjectionMatrix2(float near, float far,  float nearW,float nearH)
        {
            Matrix4x4 m = Matrix4x4.zero;

            // nearW and nearH are the full near-plane width and height; nearW = 2·near gives
            // m[0,0] = 1, a 90 degree horizontal view.
            float size_x =nearW;
            float size_y = nearH;

            m[0, 0] = 2 * near / size_x;
            m[1, 1] = 2 * near / size_y;

            m[2, 2] = -(far + near) / (far - near);
            m[2, 3] = -(2 * far * near) / (far - near);

            m[3, 2] = -1;

            return m;
        }

        /// <summary>
        /// set fov
        /// </summary>
        public static void SetCameraFovWithScale(this Camera camera, float hFov, float vFov,float viewportScale)
        {
            
            Matrix4x4 m = Matrix4x4.zero;

            float near = camera.nearClipPlane;
            float far = camera.farClipPlane;

            // viewportScale multiplies the near-plane size, so a scale above 1 widens the view
            // past the given angle; hFov 90 with scale 2 gives size_x = 4·near, m[0,0] = 0.5 and
            // an actual angle of about 126.9 degrees.
            float size_x = 2 * viewportScale * Mathf.Tan(Mathf.Deg2Rad * (hFov / 2)) * near;
            float size_y = 2 * viewportScale * Mathf.Tan(Mathf.Deg2Rad * (vFov / 2)) * near;

            m[0, 0] = 2 * near / size_x;
            m[1, 1] = 2 * near / size_y;

            m[2, 2] = -(far + near) / (far - near);
            m[2, 3] = -(2 * far * near) / (far - near);
            m[3, 2] = -1;

            camera.projectionMatrix = m;
            
        }


        /// <summary>
        /// calc cam frustum 
        /// </summary>
        public static void GetCameraFrustumRay(this Camera camera, out Ray bottomL, out Ray bottomR, out Ray topL, out Ray topR)
        {
            //viewport point   bottomLeft(0,0)  topRight(1,1)
            bottomL = camera.ViewportPointToRay(Vector3.zero);
            // Each ray passes through one viewport corner; outputs are bottom-left, bottom-right,
            // top-left, top-right.
            bottomR = camera.ViewportPointToRay(new Vector3(1, 0));
            topL = camera.ViewportPointToRay(new Vector3(0, 1));
            topR = camera.ViewportPointToRay(new Vector3(1, 1));
        }

        /// <summary>
        /// get camera frustum rays
        /// </summary>
        public static void GetCameraFrustumRay(this Camera camera, 
                                                        out Ray bottomL, out Ray bottomR, out Ray topL, out Ray topR, 
                                                        out float DistanceBottomL, out float DistanceBottomR, out float DistanceTopL, out float DistanceTopR)
        {
            // Ray's origin and direction are properties, so each out Ray must be assigned whole
            // before they can be set; one default Ray is copied into all four.
            topR = new Ray();
            bottomL = bottomR = topL = topR;

            // CalculateFrustumPlanes fills the shared buffer in the order left, right, bottom,
            // top, near, far, so indices 4 and 5 are the near and far planes.
            Plane[] frustumPlanes = f_Planes;
            GeometryUtility.CalculateFrustumPlanes(camera, frustumPlanes);

            Vector3 a, c;
            Vector3 v;
            //left
            a = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[0], frustumPlanes[2]);
            // a uses the near plane (4) and c the far plane (5), each with left (0) and bottom
            // (2), so the ray runs along the bottom-left frustum edge from near to far.
            c = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[0], frustumPlanes[2]);
            bottomL.origin = a;
            v = c - a;
            bottomL.direction = v;
            // The Ray direction setter normalises, so the edge length is kept separately from
            // v.magnitude.
            DistanceBottomL = v.magnitude;

            // Right plane (1) instead of left gives the bottom-right edge.
            a = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[1], frustumPlanes[2]);
            c = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[1], frustumPlanes[2]);
            bottomR.origin = a;
            v = c - a;
            bottomR.direction = v;
            DistanceBottomR = v.magnitude;

            // Top plane (3) instead of bottom gives the top-left edge.
            a = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[0], frustumPlanes[3]);
            c = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[0], frustumPlanes[3]);
            topL.origin = a;
            v = c - a;
            topL.direction = v;
            DistanceTopL = v.magnitude;

            // Right and top planes give the top-right edge.
            a = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[1], frustumPlanes[3]);
            c = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[1], frustumPlanes[3]);
            topR.origin = a;
            v = c - a;
            topR.direction = v;
            DistanceTopR = v.magnitude;
        }

        /// <summary>
        /// calcu camera frustum corner points
        /// </summary>
        public static void GetCameraFrustumCorners(this Camera camera, 
                                                    Vector3[] nearPlaneCorners,
                                                    Vector3[] farPlaneCorners)
        {
            // Writes into the shared f_Planes buffer, replacing whatever a previous call left
            // there.
            Plane[] frustumPlanes = f_Planes;

            GeometryUtility.CalculateFrustumPlanes(camera, frustumPlanes);

            Vector3 bottomLeftFarPoint, topRightFarPoint, topLeftFarPoint, bottomRightFarPoint;
            Vector3 bottomLeftNearPoint, topRightNearPoint, topLeftNearPoint, bottomRightNearPoint;
                      
            //left
            bottomLeftNearPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[0], frustumPlanes[2]);
            bottomLeftFarPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[0], frustumPlanes[2]);
            bottomRightNearPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[1], frustumPlanes[2]);
            bottomRightFarPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[1], frustumPlanes[2]);

            topLeftNearPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[0], frustumPlanes[3]);
            topLeftFarPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[0], frustumPlanes[3]);
            topRightNearPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[4], frustumPlanes[1], frustumPlanes[3]);
            topRightFarPoint = PEMathf.ThreePlaneIntersection(frustumPlanes[5], frustumPlanes[1], frustumPlanes[3]);

            // Both arrays need at least four slots; each is filled bottom-left, bottom-right,
            // top-left, top-right.
            nearPlaneCorners[0] = bottomLeftNearPoint;
            nearPlaneCorners[1] = bottomRightNearPoint;
            nearPlaneCorners[2] = topLeftNearPoint;
            nearPlaneCorners[3] = topRightNearPoint;

            farPlaneCorners[0] = bottomLeftFarPoint;
            farPlaneCorners[1] = bottomRightFarPoint;
            farPlaneCorners[2] = topLeftFarPoint;
            farPlaneCorners[3] = topRightFarPoint;
        }

        /// <summary>
        /// Get camera viewport corners at distance from camrea  
        /// </summary>
        public static void GetCameraViewPortCornersAtDistance(this Camera camera, float distance, out Vector3 leftBottom, out Vector3 leftTop, out Vector3 rightTop, out Vector3 rightBottom,out Vector3 center, float Scale = 1, Space space = Space.World)
        {
            // The viewport z is a world-unit distance in front of the camera, so all five points
            // lie in the plane at that depth.
            leftBottom = camera.ViewportToWorldPoint(new Vector3(0, 0, distance));
            leftTop = camera.ViewportToWorldPoint(new Vector3(0, 1, distance));
            rightTop = camera.ViewportToWorldPoint(new Vector3(1, 1, distance));
            rightBottom = camera.ViewportToWorldPoint(new Vector3(1, 0, distance));
            center = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, distance));
            // Scale moves each corner along its line to the centre in world space; 0.5 puts it
            // halfway, and the centre itself stays put.
            if (Scale!=1)
            {
                leftBottom = ((leftBottom - center) * Scale) + center;
                leftTop = ((leftTop - center) * Scale) + center;
                rightTop = ((rightTop - center) * Scale) + center;
                rightBottom = ((rightBottom - center) * Scale) + center;
            }
            // Conversion to the camera's local space happens after scaling, and
            // InverseTransformPoint also divides by any scale on the camera transform.
            if (space == Space.Self)
            {
                center = camera.transform.InverseTransformPoint(center);
                leftBottom = camera.transform.InverseTransformPoint(leftBottom);
                leftTop = camera.transform.InverseTransformPoint(leftTop);
                rightTop = camera.transform.InverseTransformPoint(rightTop);
                rightBottom = camera.transform.InverseTransformPoint(rightBottom);
            }

        }

        /// <summary>
        /// Get camera projection matrix viewport info
        /// </summary>
        /// <param name="nearViewPortW">near plane width</param>
        /// <param name="nearViewPortH">near plane height</param>
        /// <param name="farViewPortW">far plane width</param>
        /// <param name="farViewPortH">far plane height</param>
        /// <param name="hFov">horizontal camera fov</param>
        /// <param name="vFov">vertical camera fov</param>
        public static void GetCameraProjectionMatrixViewPortInfo(this Camera camera, out float nearViewPortW, out float nearViewPortH,
                                                                             out float farViewPortW, out float farViewPortH,
                                                                             out float hFov, out float vFov)
        {
            float near = camera.nearClipPlane;

            Matrix4x4 projectionMatrix = camera.projectionMatrix;

            // Near-plane sizes and angles are read back as in GetCameraFov.
            nearViewPortW = 2 * near / projectionMatrix[0, 0];
            nearViewPortH = 2 * near / projectionMatrix[1, 1];

            hFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortW / 2, near);
            vFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortH / 2, near);


            var far = camera.farClipPlane;

            // Far sizes reuse the angles: 2·far·tan(fov/2) equals nearW·far/near; near 0.3, far
            // 1000 and 90 degrees give nearW 0.6 and farW 2000.
            float tanHalfFovHeight = Mathf.Tan(0.5f * vFov * Mathf.Deg2Rad);
            float tanHalfFOVWidth = Mathf.Tan(0.5f * hFov * Mathf.Deg2Rad);
            farViewPortW = 2 * far * tanHalfFOVWidth;
            farViewPortH = 2 * far * tanHalfFovHeight;



        }

        /// <summary>
        /// Get camera projection matrix viewport info
        /// </summary>
        /// <param name="nearViewPortW">near plane width</param>
        /// <param name="nearViewPortH">near plane height</param>
        /// <param name="hFov">horizontal camera fov</param>
        /// <param name="vFov">vertical camera fov</param>
        public static void GetCameraProjectionMatrixViewPortInfo(this Camera camera, out float nearViewPortW, out float nearViewPortH,
                                                                             out float hFov, out float vFov)
        {
            float near = camera.nearClipPlane;

            Matrix4x4 projectionMatrix = camera.projectionMatrix;

            // Same reading as the overload above, without the far-plane sizes.
            nearViewPortW = 2 * near / projectionMatrix[0, 0];
            nearViewPortH = 2 * near / projectionMatrix[1, 1];

            hFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortW / 2, near);
            vFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortH / 2, near);
        }

        /// <summary>
        /// Get camera projection matrix viewport info
        /// </summary>
        /// <param name="nearViewPortW">near plane width</param>
        /// <param name="nearViewPortH">near plane height</param>
        /// <param name="far">camera far plane </param>
        /// <param name="farViewPortW">far plane width</param>
        /// <param name="farViewPortH">far plane height</param>
        /// <param name="hFov">horizontal camera fov</param>
        /// <param name="vFov">vertical camera fov</param>
        public static void GetCameraProjectionMatrixViewPortInfo(  Matrix4x4 projectionMatrix, out float nearViewPortW, out float nearViewPortH,
                                                                             out float farViewPortW, out float farViewPortH,out float near,out float far,
                                                                             out float hFov, out float vFov)
        {
            // Every out value is zeroed first, since C# requires out parameters to be assigned;
            // all are overwritten below.
            near = far=nearViewPortW = nearViewPortH = farViewPortW = farViewPortH=hFov = vFov =0;
            float m22 = projectionMatrix[2, 2];
            float m23 = projectionMatrix[2, 3];
            // With m22 = -(f+n)/(f-n) and m23 = -2fn/(f-n), m22 - 1 = -2f/(f-n) and m22 + 1 =
            // -2n/(f-n), so the ratios return n and f; m22 ≈ -1.0202 and m23 ≈ -2.0202 give near 1
            // and far 100.
            near = m23 / (m22 - 1f);
            far = m23 / (m22 + 1f);

            // Uses the recovered near, then proceeds as in the camera overload.
            nearViewPortW =2 * near / projectionMatrix[0, 0];
            nearViewPortH =2 * near / projectionMatrix[1, 1];

            hFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortW / 2, near);
            vFov = 2 * Mathf.Rad2Deg * Mathf.Atan2(nearViewPortH / 2, near);

            
            float tanHalfFovHeight = Mathf.Tan(0.5f * vFov * Mathf.Deg2Rad);
            float tanHalfFOVWidth = Mathf.Tan(0.5f * hFov * Mathf.Deg2Rad);
            
            farViewPortW = 2 * far * tanHalfFOVWidth;
            farViewPortH = 2 * far * tanHalfFovHeight;
        }

        /// <summary>
        /// Get cmera orthographic projecion bounds
        /// </summary>
        /// <param name="orthoPrjMatrix">camera.projectionMatrix</param>
        /// <param name="w">Camera width</param>
        /// <param name="h">Camera height</param>
        /// <param name="n">Camera near plane distance to camera</param>
        /// <param name="f">Camera far  plane distance to camera</param>
        public static void GetOrthographicCameraBounds(this Matrix4x4 orthoPrjMatrix,out float w,out float h,out float n,out float f)
        {
            // An orthographic matrix holds m00 = 2/width and m11 = 2/height.
            w = 2 / orthoPrjMatrix.m00;
            h = 2 / orthoPrjMatrix.m11;
           
            // With m22 = -2/(f-n) and m23 = -(f+n)/(f-n), A reduces to f/n, so n = 2/(m22·(1-A))
            // and f = n - 2/m22; near 1 and far 11 give m22 = -0.2, m23 = -1.2, A = 11, then n = 1
            // and f = 11. A near of 0 makes m23 = -1 and A divides by zero.
            float A = ((orthoPrjMatrix.m23) - 1.0f) / ((orthoPrjMatrix.m23) + 1.0f);
            n = 2 / (orthoPrjMatrix.m22 * (1 - A));
            f = ((orthoPrjMatrix.m22 * n) - 2) / orthoPrjMatrix.m22;
        }

        /// <summary>
        /// Multiple current native physical screen resolution
        /// </summary>
        public static void AlignToPhysicsScreen(this Camera camera,float viewPortScale =1)
        {
            float PhysicsScreenWidth, PhysicsScreenHeight;
            // Leaves the camera's projection unchanged when PEUtils.GetPhysicalScreenSize reports
            // failure.
            if (!PEUtils.GetPhysicalScreenSize(out PhysicsScreenWidth,out PhysicsScreenHeight)) return;

            float near = camera.nearClipPlane;
            float far = camera.farClipPlane;
           
            // m00 and m11 are m[0,0] and m[1,1] themselves, chosen so the near plane spans
            // exactly the physical screen size times viewPortScale. Example: width 0.5, scale 1
            // and near 0.3 give m[0,0] = 1.2 and a near-plane half-width of 0.25. The resulting
            // field of view therefore depends on near.
            float m00 = 2 * near / (PhysicsScreenWidth*viewPortScale);
            float m11 = 2 * near / (PhysicsScreenHeight* viewPortScale);

            // Depth and w rows are the same as in SetCameraFov; only the two scale terms come from
            // the screen size.
            var m22= -(far+ near) / (far - near);
            var m23= -(2 * far * near) / (far - near);
            var m32= -1;

            Matrix4x4 m = Matrix4x4.zero;
            m[0, 0] = m00;
            m[1, 1] = m11;
            m[2, 2] = m22;
            m[2, 3] = m23;
            m[3, 2] = m32;
            camera.projectionMatrix = m;
        }

        /// <summary>
        /// project plane to camera  ray
        /// </summary>
        /// <param name="LeftBottom">leftBottom position</param>
        /// <param name="LeftTop">left top position</param>
        /// <param name="RightTop">right top position</param>
        /// <param name="RightBottom">right bottom position</param>
        /// <param name="Center">center position</param>
        public static void GetProjectToPlanePoints(this Camera camera, Plane plane, out Vector3 LeftBottom, out Vector3 LeftTop, out Vector3 RightTop, out Vector3 RightBottom, out Vector3 Center)
        {
            // Viewport rays through the four corners and the centre; the z of 0 only fills the
            // Vector3.
            Ray ray_Left_Bottom = camera.ViewportPointToRay(new Vector3(0, 0, 0));//le botm
            Ray ray_left_top = camera.ViewportPointToRay(new Vector3(0, 1, 0));//le top 
            Ray ray_right_top = camera.ViewportPointToRay(new Vector3(1, 1, 0));// right top
            Ray ray_rt_bottom = camera.ViewportPointToRay(new Vector3(1, 0, 0));//right bottom 
            Ray ray_center = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));// center
            // Each point is whatever PEUtils.GetRaycastPoint writes for its ray against plane, in
            // the order left-bottom, left-top, right-top, right-bottom, centre.
            PEUtils.GetRaycastPoint(plane, ray_Left_Bottom, out LeftBottom);
            PEUtils.GetRaycastPoint(plane, ray_left_top, out LeftTop);
            PEUtils.GetRaycastPoint(plane, ray_right_top, out RightTop);
            PEUtils.GetRaycastPoint(plane, ray_rt_bottom, out RightBottom);
            PEUtils.GetRaycastPoint(plane, ray_center, out Center);

          
        }

        /// <summary>
        /// Six-plane buffer shared by GetCameraFrustumRay and GetCameraFrustumCorners so no array
        /// is allocated per call; its planes hold only until the next such call.
        /// </summary>
        private static Plane[] f_Planes = new Plane[6];

        /// <summary>
        /// Check whether a world position can be seen by camera
        /// </summary>
        public static bool TestPositionAABB(this Camera camera, Vector3 WorldPosition,bool zTest =false)
        {
            // Viewport x and y run 0 to 1 across the view, and z is the world-unit depth in front
            // of the camera.
            Vector3 VPPosition = camera.WorldToViewportPoint(WorldPosition);
            // Without zTest only x and y are checked, so depth is ignored; with it, z must lie
            // between the near and far clip distances, both ends included.
            return !zTest ? (VPPosition.x >= 0.0f && VPPosition.x <= 1.0f&& VPPosition.y >= 0.0f && VPPosition.y <= 1.0f)
                            : (VPPosition.x >= 0.0f && VPPosition.x <= 1.0f
                            && VPPosition.y >= 0.0f && VPPosition.y <= 1.0f
                            && VPPosition.z >= camera.nearClipPlane && VPPosition.z <= camera.farClipPlane);
        }
      
    }
}
