// Stand-in for the rewarded-video wrapper (external.RewardController): a test video that is ready
// and ends at once, after which the reward goes to every active RewardReceiver (each takes only
// its own type). A test may set videoReady to false to have no video.
using UnityEngine;

namespace external
{
    public class RewardController : Singleton<RewardController>
    {
        public bool videoReady = true;

        public bool CanShowVideoReward()
        {
            return videoReady;
        }

        public void CheckShowVideoReward(RewardType type)
        {
            if (!videoReady)
            {
                Debug.Log("RewardController: no video ready");
                return;
            }

            Debug.Log("RewardController: test video for " + type + " watched to the end");

            foreach (RewardReceiver receiver in FindObjectsOfType<RewardReceiver>())
            {
                receiver.OnReward(type, Config.DIAMOND_REWARD_VIDEO);
            }
        }
    }
}
