using UnityEngine;

namespace external
{
    public enum RewardType
    {
        AddMeat,
        AddHeadCount,
        AddDiamond
    }

    /// <summary>
    /// Base of the rewarded-video buttons. Every receiver hears every reward and takes only those
    /// of its own type; a level reload re-arms it.
    /// </summary>
    public class RewardReceiver : MonoBehaviour
    {
        protected RewardType m_RewardType;
        protected bool m_HasReward;

        protected virtual void Start()
        {
            GameplayCanvas.Instance.OnLevelReloaded += Reset;
        }

        public virtual void OnReward(RewardType type, int value)
        {
            if (type == m_RewardType)
            {
                m_HasReward = true;
                Disable();
            }
        }

        /// <summary>
        /// A used receiver goes away unless a subclass shows it otherwise.
        /// </summary>
        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }

        public virtual void Reset(int level)
        {
            m_HasReward = false;
        }
    }
}
