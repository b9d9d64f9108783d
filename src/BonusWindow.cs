/*
 * Shows the boost's remaining time and lets the player ask for an ad. OnOpen fills the text from
 * BonusMgr.BoostInfo. The BonusTimeChange handler keeps it current afterwards, because it stays
 * registered from Create until the window is destroyed, whether the window is shown or hidden.
 */
using UnityEngine.UI;

/// <summary>
/// 加速窗口：显示加速剩余时间；看广告（ShowBoostAD，由 BonusMgr 处理）；广告付奖后增加时间，并计入 BoostCount（满 6 次奖励钻石）。
/// </summary>
public class BonusWindow : BaseWindowWrapper<BonusWindow>
{
    private Text txtTime;
    private Button btnAD;
    private Button btnClose;

    protected override void InitCtrl()
    {
        // The controls are looked up by path under the window's root, so renaming these children
        // in the prefab breaks the lookup.
        txtTime = Util.GetChildControl<Text>(gameObject, "Root/txtTime");
        btnAD = Util.GetChildControl<Button>(gameObject, "Root/btnAD");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
    }

    protected override void OnOpen()
    {
        Refresh(Singleton<BonusMgr>.Instance.BoostInfo);
    }

    protected override void InitMsg()
    {
        btnAD.onClick.AddListener(OnBtnADClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        // InitMsg runs after InitCtrl in Create, so the buttons found above already exist here.
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
    }

    protected override void ClearMsg()
    {
        btnAD.onClick.RemoveListener(OnBtnADClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
    }

    private void OnBonusTimeChange(params object[] _objs)
    {
        BonusInfo info = (BonusInfo)_objs[0];
        // Every bonus type sends BonusTimeChange, and only the boost changes this window's text.
        if (info.BonusType == BonusType.Boost)
        {
            Refresh(info);
        }
    }

    private void Refresh(BonusInfo boostInfo)
    {
        // BonusTime is turned into display text by ToolMgr.FormatTime.
        txtTime.text = ToolMgr.FormatTime(boostInfo.BonusTime);
    }

    // The window stays open, so the new time shows once the ad has paid.
    private void OnBtnADClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Send.SendMsg(SendType.ShowBoostAD);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<BonusWindow>();
    }
}
