// Plain stand-in for the Pangle ad SDK, which is not rebuilt: every ad plays to the end.
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnRewardVideoCached();
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoSkip();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public class RewardVideoAd
    {
        private IRewardAdInteractionListener listener;

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            this.listener = listener;
        }

        /// <summary>Plays the ad to the end: shown, completed, reward verified, closed.</summary>
        public void ShowRewardVideoAd()
        {
            listener.OnAdShow();
            listener.OnVideoComplete();
            listener.OnRewardVerify(true, 1, "reward");
            listener.OnAdClose();
        }

        public void Dispose()
        {
            listener = null;
        }
    }

    public class ExpressRewardVideoAd
    {
    }

    public interface IDislikeInteractionListener
    {
    }

    /// <summary>Carries a dislike listener across to the (absent) Java side.</summary>
    public class DislikeInteractionCallback
    {
        private readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            this.listener = listener;
        }
    }
}
