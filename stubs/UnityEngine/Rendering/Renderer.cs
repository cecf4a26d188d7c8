// Stand-in for Unity, written for this project: Renderer and its kinds (nothing is drawn; materials are kept
// as Unity keeps them, with `material`/`materials` handing out per-renderer instances).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool[] m_Instanced = new bool[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Shared.Clone(); }
            set
            {
                m_Shared = (Material[])value.Clone();
                m_Instanced = new bool[m_Shared.Length];
            }
        }

        /// <summary>
        /// Read-only in this stub; in Unity, assigning material replaces the first material.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Shared.Length == 0) return null;
                Instance(0);
                return m_Shared[0];
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Shared.Length; i++) Instance(i);
                return (Material[])m_Shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        void Instance(int i)
        {
            if (m_Instanced[i] || m_Shared[i] == null) return;
            m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
            m_Instanced[i] = true;
        }

        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Shared); }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer { }
}
