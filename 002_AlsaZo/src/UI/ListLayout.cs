using UnityEngine;

namespace AlsaZo.UI
{
    /// <summary>
    /// Base of the list layouts: lays the children of ChildrenParent out in RootPanel, a slot for
    /// each child. As a layout component does, it lays them out at the end of the first frame and
    /// again whenever the number of children changes.
    /// </summary>
    public abstract class ListLayout : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_RootPanel;
        [SerializeField]
        private Transform m_ChildrenParent;

        private int m_LaidOutCount = -1;

        /// <summary>
        /// The panel the list is laid out in: this object's RectTransform unless set.
        /// </summary>
        public RectTransform RootPanel
        {
            get { return m_RootPanel != null ? m_RootPanel : transform as RectTransform; }
            set { m_RootPanel = value; }
        }

        /// <summary>
        /// Whose children are laid out: the root panel unless set.
        /// </summary>
        public Transform ChildrenParent
        {
            get { return m_ChildrenParent != null ? m_ChildrenParent : RootPanel; }
            set { m_ChildrenParent = value; }
        }

        public virtual void SetListCount(int Count) { }

        public virtual void SetListRankCount(int RankCount) { }

        /// <summary>
        /// Sizes RootPanel to hold the list.
        /// </summary>
        public virtual void SetRootTransformSizeBySetting() { }

        /// <summary>
        /// Places each child in its slot.
        /// </summary>
        public virtual void RefreshChildren() { }

        private void LateUpdate()
        {
            var count = ChildrenParent.childCount;
            if (count == m_LaidOutCount)
            {
                return;
            }
            m_LaidOutCount = count;
            SetListCount(count);
            SetRootTransformSizeBySetting();
            RefreshChildren();
        }
    }
}
