/*
 * Draws one chosen shape at this object's transform through PEDraw, both during play and in the
 * editor's gizmo pass. Update and OnDrawGizmos both call the one Draw switch, and each has its own
 * flag, so the same settings give the same shape in both places. Scale sizes every shape except
 * WireCuboid, which uses the transform's local scale.
 */
using UnityEngine;

namespace AlsaZo
{
    public class RuntimeGizmos : MonoBehaviour
    {
        public enum GizmosType
        {
            TransformAxis,
            Cube,
            WireCube,
            Sphere,
            WireSphere,
            Plane,
            WirePlane,
            Quad,
            WireQuad,
            GridFrame,
            Ray,
            Disc,
            WireDisc,
            WireCuboid,
            Arrow,
        }

        public GizmosType gizmosType = GizmosType.TransformAxis;
        public float Scale = 1f;
        public bool EditorGizmos = true;
        public bool DrawRuntimeGizmos = true;
        /// <summary>
        /// Not passed by TransformAxis; Arrow passes it for both of its colour arguments.
        /// </summary>
        public Color gizmosColor = Color.white;
        /// <summary>
        /// Cell counts along the two grid axes, read only by GridFrame.
        /// </summary>
        public Vector2Int Grids = new Vector2Int(3, 3);
        /// <summary>
        /// Passed to every PEDraw call except the Arrow one.
        /// </summary>
        public bool Depth = true;

        /// <summary>
        /// Runs once per frame while the component is enabled, so the runtime shape is redrawn each
        /// frame while DrawRuntimeGizmos is set.
        /// </summary>
        void Update()
        {
            if (DrawRuntimeGizmos)
            {
                Draw();
            }
        }

        void Draw()
        {
            switch (gizmosType)
            {
                case GizmosType.TransformAxis:
                    PEDraw.DrawTranslateGizmos(transform.position, transform.rotation, Scale, Depth);
                    break;
                case GizmosType.Sphere:
                    PEDraw.DrawSphere(transform.position, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.WireSphere:
                    PEDraw.DrawWireSphere(transform.position, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.Cube:
                    PEDraw.DrawCube(transform.position, transform.rotation, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.WireCube:
                    PEDraw.DrawWireCube(transform.position, transform.rotation, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.Plane:
                    // Plane, Quad and their wire forms pass Scale for both dimensions.
                    PEDraw.DrawPlane(transform.position, transform.rotation, Scale, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.WirePlane:
                    PEDraw.DrawWirePlane(transform.position, transform.rotation, Scale, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.Quad:
                    PEDraw.DrawQuad(transform.position, transform.rotation, Scale, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.WireQuad:
                    PEDraw.DrawWireQuad(transform.position, transform.rotation, Scale, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.GridFrame:
                    PEDraw.DrawGrids(transform.position, transform.rotation, Grids.x, Grids.y, Scale, Scale, gizmosColor, Depth);
                    break;
                case GizmosType.Ray:
                    // The forward vector has unit length, so Scale is the ray's length: Scale 2
                    // gives a ray two units long.
                    PEDraw.DrawRay(transform.position, transform.forward * Scale, gizmosColor, Depth);
                    break;
                case GizmosType.Disc:
                    // The second size argument is one hundredth of Scale: Scale 2 passes 0.02.
                    PEDraw.DrawCone(transform.position, transform.rotation, Scale, Scale * 0.01f, gizmosColor, Depth);
                    break;
                case GizmosType.WireDisc:
                    PEDraw.DrawWireCone(transform.position, transform.rotation, Scale, Scale * 0.01f, gizmosColor, Depth);
                    break;
                case GizmosType.WireCuboid:
                    // Sized by the object's local per-axis scale instead of Scale.
                    PEDraw.DrawWireCuboid(transform.position, transform.rotation, transform.localScale, gizmosColor, Depth);
                    break;
                case GizmosType.Arrow:
                    PEDraw.DrawArrow(transform.position, transform.rotation, Scale, gizmosColor, gizmosColor);
                    break;
            }
        }

        /// <summary>
        /// Unity calls this while drawing editor gizmos, so Draw runs here whenever EditorGizmos is
        /// set, whatever DrawRuntimeGizmos says.
        /// </summary>
        void OnDrawGizmos()
        {
            if (EditorGizmos)
            {
                Draw();
            }
        }
    }
}
