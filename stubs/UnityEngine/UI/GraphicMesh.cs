// Stand-in for Unity, written for this project: a Graphic's mesh. A graphic marked dirty (on enable, or when a mesh
// effect comes or goes) is rebuilt once in the frame's canvas update: it fills its quad, then every mesh effect on
// its GameObject modifies the mesh, as in Unity. Nothing is drawn; the last built mesh is kept in builtMesh.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic
    {
        static readonly List<Graphic> s_Dirty = new List<Graphic>();
        static readonly List<BaseMeshEffect> s_Effects = new List<BaseMeshEffect>();

        static Graphic()
        {
            EngineLoop.OnEngineUpdate += RebuildDirty;
            EngineLoop.ResetStatics += () => s_Dirty.Clear();
        }

        /// <summary>Stand-in only: the mesh of the last rebuild, as the canvas would draw it.</summary>
        public VertexHelper builtMesh { get; } = new VertexHelper();

        protected override void OnEnable() { SetVerticesDirty(); }

        public virtual void SetVerticesDirty()
        {
            if (!s_Dirty.Contains(this)) s_Dirty.Add(this);
        }

        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        static void RebuildDirty()
        {
            foreach (var g in s_Dirty.ToArray())
            {
                if (g == null || !g.isActiveAndEnabled) continue;
                s_Dirty.Remove(g);
                g.OnPopulateMesh(g.builtMesh);
                // Unity calls every modifier on the object, enabled or not.
                g.GetComponents(s_Effects);
                foreach (var effect in s_Effects) effect.ModifyMesh(g.builtMesh);
            }
            s_Dirty.RemoveAll(g => g == null);
        }
    }

    public abstract partial class BaseMeshEffect : UIBehaviour
    {
        Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
