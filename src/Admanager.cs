/*
 * Controls when ads may show and delivers ad rewards. A per-frame timer arms the interstitial flag
 * once the configured interstitials_time has passed, and ShowInterAD goes on only when that flag
 * is set and RateMgr reports a positive rate count. ShowReward stores the reward type and
 * callbacks, broadcasts CheckADReady, and grants the reward after a short coroutine delay; that
 * coroutine also broadcasts RewardADClose and restarts the interstitial interval. The RewardPlayer
 * message takes the same reward path, and CheckLogEvent logs one init event per ad kind after
 * OnAdInit. Init must run before either message handler is registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 广告管理器
/// </summary>
public class Admanager : Singleton<Admanager>
{

    /// <summary>
    /// Callbacks held between ShowReward and the delayed grant. CoDelay clears the done callback
    /// when it finishes, so a later RewardPlayer message with no new ShowReward passes null; the
    /// coroutine then skips the invoke but still broadcasts the close and resets the timer.
    /// </summary>
    System.Action rewardDoneCallBack;
    System.Action rewardCancelCallBack;

    BonusType bonusType;

    /// <summary>
    /// Seconds counted toward the interstitial interval; the count only advances while isShowInter
    /// is false.
    /// </summary>
    float curInterTime;
    bool isShowInter = false;

    /// <summary>
    /// Set by OnAdInit and cleared by OnCheckLogEvent, so the init events are logged once for each
    /// OnAdInit call.
    /// </summary>
    bool isInit;

    public void Init()
    {
        Send.RegisterMsg(SendType.RewardPlayer, OnRewardPlayer);
        Send.RegisterMsg(SendType.CheckLogEvent, OnCheckLogEvent);
    }

    private void Clear()
    {
        Send.UnregisterMsg(SendType.RewardPlayer, OnRewardPlayer);
        Send.UnregisterMsg(SendType.CheckLogEvent, OnCheckLogEvent);
    }

    void OnCheckLogEvent(object[] _objs)
    {
        if (!isInit) return;
        isInit = false;
        string ipu1 = "IPU_RewardVideo";
        string ipu2 = "IPU_Interstitial";
        // The value is INIT followed by the login day, so day 3 gives INIT3; the same string is
        // passed twice to Log_Event.
        string init = string.Format("INIT{0}", TimeMgr.Instance.LogInDay);
        GameAnalytics.Instance.Log_UM_Event(ipu1, init);
        GameAnalytics.Instance.Log_UM_Event(ipu2, init);
        GameAnalytics.Instance.Log_Event(ipu1, init, init);
        GameAnalytics.Instance.Log_Event(ipu2, init, init);
    }

    void OnRewardPlayer(object[] _objs)
    {
        OnRVRewardUser();
    }


    /// <summary>
    /// Unity逻辑更新
    /// </summary>
    public void OnUpdate()
    {
        // Once the flag is armed the timer stops. It starts again from zero only after
        // ResetShowInter clears the flag, when an interstitial closes or a reward finishes.
        if (!isShowInter)
        {
            curInterTime += Time.deltaTime;
            // The threshold is reread from the current config every frame, so a config change
            // affects the running timer. With interstitials_time 30, the flag arms on the first
            // frame at or past 30 seconds.
            if (curInterTime >= Singleton<JsonMgr>.Instance.CurJsonInfo.interstitials_time)
            {
                curInterTime = 0;
                isShowInter = true;
            }
        }
    }

    /// <summary>
    /// 验证广告平台是否初始化成功
    /// </summary>
    public void OnAdInit()
    {
        isInit = true;
    }

    /// <summary>
    /// 检查插屏广告是否可播放
    /// </summary>
    /// <returns></returns>
    bool IsInterADReady()
    {
        return true;
    }

    /// <summary>
    /// 尝试播放插屏广告
    /// </summary>
    public void ShowInterAD(string des)
    {
        // Both gates must pass. A rate count of zero or below, or a timer that has not armed yet,
        // returns without doing anything.
        if (RateMgr.Instance.RateCount <= 0) return;
        if (!isShowInter) return;

        IsInterADReady();
    }
    /// <summary>
    /// 根据播放时最新配置 重置插屏显示时间
    /// </summary>
    public void ResetShowInter()
    {
        curInterTime = 0;
        isShowInter = false;
    }

    /// <summary>
    /// 关闭插屏广告回调
    /// </summary>
    void OnInterClose()
    {
        ResetShowInter();
    }

    /// <summary>
    /// 检查激励广告是否可播放
    /// </summary>
    /// <returns></returns>
    public bool IsRewardADReady(bool isTip = true)
    {
        return true;
    }

    /// <summary>
    /// 尝试播激励广告
    /// </summary>
    /// <param name="bonusType"></param>
    /// <param name="doneCallBack">播放成功回调</param>
    /// <param name="cancelCallBack">播放取消回调</param>
    public void ShowReward(BonusType _bonusType, System.Action doneCallBack, System.Action cancelCallBack = null)
    {
        // These fields are overwritten on every call, so only the latest caller's callbacks remain
        // for the RewardPlayer path.
        bonusType = _bonusType;
        rewardDoneCallBack = doneCallBack;
        rewardCancelCallBack = cancelCallBack;
        Debug.Log("ShowReward");
        BonusMgr.Instance.GetBonusDes("bonus_click_", bonusType, "");
        Send.SendMsg(SendType.CheckADReady);
        // The reward is granted on this path after the coroutine's 0.1 second delay, whatever the
        // readiness broadcast leads to.
        OnRVRewardUser();
    }

    void OnRVRewardUser()
    {
        // The field's current value is passed in, so each coroutine is bound to the callback
        // stored at this moment.
        CoDelegator.Coroutine(CoDelay(rewardDoneCallBack));
    }

    IEnumerator CoDelay(System.Action doneCallBack)
    {
        yield return new WaitForSeconds(0.1f);
        // Each call keeps its own callback, so a second call within the delay loses neither reward.
        doneCallBack?.Invoke();
        // After the invoke, the steps run in this order: log, broadcast RewardADClose, restart the
        // interstitial interval from zero, then drop the stored callback.
        LogBonusEvent();
        Send.SendMsg(SendType.RewardADClose);
        ResetShowInter();
        rewardDoneCallBack = null;
    }

    void LogBonusEvent()
    {
    }

}
