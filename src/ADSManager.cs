/*
 * Wraps reward video ads from the ByteDance.Union SDK behind a singleton. Init subscribes to the
 * load and close events, then starts the SDK, whose init callback asks for the first ad. The load
 * listener attaches an interaction listener to each new ad and dispatches the ad through
 * EventManager, and OnLoadRewardAd keeps it. ShowRewardAd records the result key and an optional
 * callback. On close, the held ad is disposed, the callback and the key event get the reward flag,
 * and the next ad is requested.
 */
using UnityEngine;
using ByteDance.Union;

public class ADSManager : BaseManager<ADSManager>
{
    private string _adKey;
    private GameManager _gameManager;

    private AdNative _adNative;
    /// <summary>
    /// Creates the native loader on first use but asks for permission on every access, so each load
    /// goes through that check.
    /// </summary>
    private AdNative adNative
    {
        get
        {
            if (_adNative == null)
            {
                _adNative = SDK.CreateAdNative();
            }
            SDK.RequestPermissionIfNecessary();
            return _adNative;
        }
    }
    private RewardVideoAd _rewardVideoAd;
    public RewardVideoAd rewardVideoAd { 
        get { return _rewardVideoAd; }  
        set { _rewardVideoAd = value; } 
    }

    public override void Init()
    {
        EventManager.Instance.AddEventListener<bool, RewardVideoAd>(CmdConst.RewardVideoLoad, OnLoadRewardAd);
        EventManager.Instance.AddEventListener<bool>(CmdConst.AdClose, OnCloseAd);
        Pangle.InitializeSDK(OnInitialized);
    }

    /// <summary>
    /// One-shot result callback set by the two-argument ShowRewardAd; it is cleared after its
    /// single call on failure or close.
    /// </summary>
    private System.Action<bool> _callBack;

    private static void OnInitialized(bool success, string message)
    {
        Debug.Log("```````初始化广告模块``````" + success + "-----" + message);

        ADSManager.Instance.LoadRewardVideoAd();
    }

    public void SetGameManager(GameManager mgr)
    {
        _gameManager = mgr;
    }

    public void LoadRewardVideoAd()
    {
        // A held ad is reused; a new request is made only once the previous ad has been shown and
        // disposed, or when no ad is held at all.
        if (rewardVideoAd != null)
        {
            return;
        }

        AdSlot adSlot = new AdSlot.Builder()
            .SetCodeId(GlobalConfig.SlotID)
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1920, 1080)
            .SetOrientation(AdOrientation.Horizontal)
            .Build();
        adNative.LoadRewardVideoAd(adSlot, new RewardVideoAdListener());

    }
    /// <summary>
    /// key is the event key: the reward result is dispatched under it, with false at once when
    /// no ad is ready, and then a new ad is asked for.
    /// </summary>
    public void ShowRewardAd(string key)
    {
        if (rewardVideoAd == null)
        {
            Debug.LogError("Ad is not ready.");
            if (_callBack != null)
            {
                _callBack.Invoke(false);
                _callBack = null;
            }
            EventManager.Instance.DispatchEvent<bool>(key, false);
            LoadRewardVideoAd();
            return;
        }
        // Kept so OnCloseAd can dispatch the result under the same key, since the close event
        // carries only the reward flag.
        _adKey = key;
        rewardVideoAd.ShowRewardVideoAd();

        AppLogManager.Instance.BIOnAdButton(key);
    }
    public void ShowRewardAd(string key, System.Action<bool> callback)
    {
        _callBack = callback;
        ShowRewardAd(key);
    }
    /// <summary>
    /// Failed loads arrive with a null ad and are ignored, leaving the slot empty so the next
    /// ShowRewardAd reports false and retries.
    /// </summary>
    private void OnLoadRewardAd(string key, bool success, RewardVideoAd rewardAd)
    {
        if (!success)
        {
            return;
        } 
        rewardVideoAd = rewardAd;
    }

    private void OnCloseAd(string key, bool isVerify)
    {
        if (rewardVideoAd != null)
        {
            rewardVideoAd.Dispose();
            rewardVideoAd = null;
        }
        if (_callBack != null)
        {
            _callBack.Invoke(isVerify);
            _callBack = null;
        }
        EventManager.Instance.DispatchEvent<bool>(_adKey, isVerify);
        // 创建新的激励视频
        LoadRewardVideoAd();
        // Only verified views count toward the daily total, and this needs SetGameManager to have
        // been called first.
        if (isVerify)
        {
            _gameManager.gameStatus.VideoNumPerDay += 1;
        }
    }
}

public class RewardAdInteractionListener : IRewardAdInteractionListener
{
    /// <summary>
    /// Each loaded ad gets its own listener, so this flag starts false per ad and stays false if
    /// the SDK never verifies the reward.
    /// </summary>
    private bool _isVerify = false;

    public void OnAdShow()
    { }

    public void OnAdVideoBarClick()
    { }

    public void OnAdClose()
    {
        EventManager.Instance.DispatchEvent<bool>(CmdConst.AdClose, _isVerify);
    }

    public void OnVideoComplete()
    { }

    public void OnVideoSkip()
    { }

    public void OnVideoError()
    { }

    public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {
        _isVerify = rewardVerify;
    }
}

public class RewardVideoAdListener : IRewardVideoAdListener
{
    public void OnError(int code, string message)
    {
        Debug.LogErrorFormat("激励视频加载错误：[{0}] {1}", code, message);
        EventManager.Instance.DispatchEvent<bool, RewardVideoAd>(CmdConst.RewardVideoLoad, false, null);
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        ad.SetRewardAdInteractionListener(new RewardAdInteractionListener());
        EventManager.Instance.DispatchEvent<bool, RewardVideoAd>(CmdConst.RewardVideoLoad, true, ad);
    }

    public void OnRewardVideoCached()
    { }


    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    { }

}
