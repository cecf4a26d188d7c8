// Stand-in for Unity, written for this project: the values an Animator reports and takes (state and transition
// info, controller parameters, match-target settings).
namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        internal int m_FullPath, m_Name, m_Tag;
        internal float m_NormalizedTime;

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        /// <summary>Whole part: times played; fraction: progress in the current pass.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public partial struct AnimatorTransitionInfo
    {
        internal int m_UserName;
        /// <summary>Hash of the transition's user name; a crossfade started from script has none (0).</summary>
        public int userNameHash { get { return m_UserName; } }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public partial class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
    }

    public enum AvatarTarget
    {
        Root = 0,
        Body = 1,
        LeftFoot = 2,
        RightFoot = 3,
        LeftHand = 4,
        RightHand = 5
    }

    public partial struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }

        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }
}
