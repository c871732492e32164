// Stand-in for Unity's UnityEngine.StateMachineBehaviour, AnimatorStateInfo and AvatarIKGoal
// (engine not rebuilt): only the members the game calls.
namespace UnityEngine
{
    /// <summary>Script attached to an animator state or sub-state machine; the Animator calls these as its states change.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        private int m_FullPath;
        private int m_ShortName;
        private int m_Tag;
        private float m_NormalizedTime;
        private float m_Length;
        private float m_Speed;

        internal AnimatorStateInfo(string fullPath, string shortName, string tag, float normalizedTime, float length, float speed)
        {
            m_FullPath = Animator.StringToHash(fullPath);
            m_ShortName = Animator.StringToHash(shortName);
            m_Tag = Animator.StringToHash(tag ?? "");
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }

        /// <summary>Matches the full path ("Base Layer.Air.Falling") or the short name ("Falling").</summary>
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return m_FullPath != 0 && (h == m_FullPath || h == m_ShortName);
        }

        public bool IsTag(string tag)
        {
            return m_FullPath != 0 && Animator.StringToHash(tag) == m_Tag;
        }
    }

    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }
}
