/*
 * Keeps reward feature state across scenes. It holds two tutorial flags mirrored to LocalSave, the
 * withdraw dot and daily button flags read from NORTETECMgr, a ten second cooldown after
 * ShowHBInterAD, and one pending result callback. ShowHBInterAD and ShowWindow open HBRewardWindow
 * with a config and store the callback, and GetHBResult later invokes it once and clears it.
 */
using System;
using UnityEngine;

public class HBMgr: SingletonMonoBehavior<HBMgr>
{
    private bool hbADReady = true;
    private float curADReadyTime = 0f;
    private float maxADReadyTime = 10f;

    private string HBREDEEM_CLICK_TUTORIAL = "HBReddemClick";
    private string HBREDEEM_TUTORIAL = "HBReddem";
    
    /// <summary>
    /// The setters write through to LocalSave, so these flags survive restarts. Init loads them,
    /// and until then both read false.
    /// </summary>
    public bool HBRedeemClick
    {
        get { return m_hbRedeemClick; }
        set
        {
            m_hbRedeemClick = value;
            LocalSave.SetBool(HBREDEEM_CLICK_TUTORIAL, value);
        }
    }

    public bool HBRedeem
    {
        get { return m_hbRedeem; }
        set
        {
            m_hbRedeem = value;
            LocalSave.SetBool(HBREDEEM_TUTORIAL, value);
        }
    }

    /// <summary>
    /// Only one callback is held; opening a window again replaces any earlier callback without
    /// calling it.
    /// </summary>
    private Action<bool> successAction;

    private bool m_hbRedeemClick;
    private bool m_hbRedeem;
    public bool HBDotTip;
    
    public bool canRefreshRecord;
    
    public bool ShowHBDailyBtn;

    public void Init()
    {
        // Initialised in the boot scene by HWManager, so it must outlive the load of Main as HWManager does.
        DontDestroyOnLoad(gameObject);
        m_hbRedeemClick = LocalSave.GetBool(HBREDEEM_CLICK_TUTORIAL);
        m_hbRedeem = LocalSave.GetBool(HBREDEEM_TUTORIAL);
        ShowHBDailyBtn = Singleton<NORTETECMgr>.Instance.IsBonusShow();
        RefreshDotTip();
    }

    void Start()
    {
        
    }
    
    /// <summary>
    /// Frame time is summed only while not ready, so after ShowHBInterAD, IsHBInterADReady turns
    /// true again once 10 seconds of frames have passed.
    /// </summary>
    private void Update()
    {
        if (!hbADReady)
        {
            curADReadyTime += Time.deltaTime;
            if (curADReadyTime >= maxADReadyTime)
            {
                curADReadyTime = 0;
                hbADReady = true;
            }
        }
    }

    public bool IsHBInterADReady()
    {
        return hbADReady;
    }

    public void ShowHBInterAD(int rewardID, bool force = false, Action<bool> _action = null)
    {
        successAction = _action;
        var config = Singleton<NORTETECMgr>.Instance.GetHBConfig(rewardID);
        // A missing config, or one whose value is 0 or less, opens nothing and leaves the cooldown
        // untouched.
        if (config == null || config.value <= 0)
        {
            return;
        }
        hbADReady = false;
        curADReadyTime = 0;
        BaseWindowWrapper<HBRewardWindow>.Instance.ShowWindow(config);
    }

    public void ShowWindow(HBConfig config, Action<bool> _action = null)
    {
        successAction = _action;
        BaseWindowWrapper<HBRewardWindow>.Instance.ShowWindow(config);
    }

    public void ShowTouchHB(HBConfig config)
    {
        Vector3 target = BaseWindowWrapper<MainWindow>.Instance.transform.position;
        Send.SendMsg(SendType.SetFlyHBTarget, config, 1, target, false, 1, false);
    }

    /// <summary>
    /// Clearing the callback after the call keeps a second result from reaching the same callback.
    /// </summary>
    public void GetHBResult(bool success)
    {
        successAction?.Invoke(success);
        successAction = null;
    }

    public void RefreshDotTip()
    {
        HBDotTip = Singleton<NORTETECMgr>.Instance.IsWithdrawRedotShow();
    }
}
