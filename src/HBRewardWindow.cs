/*
 * ShowWindow is the entry point: it stores the packet's config, opens the window and fills it. The
 * open and video buttons send the same request to NORTETECMgr and differ only in the video flag,
 * with OnHBResult as the callback. Every close goes through the private Close, which tells
 * NORTETECMgr the packet window is gone before WindowMgr hides it.
 */
using UnityEngine.UI;

/// <summary>
/// 红包奖励窗口：显示红包金额；直接打开，或看视频打开（videovalue），或关闭。
/// 结果由原生回调给出：成功则关闭窗口（HBMgr 随后通知调用方），关闭按钮算作放弃。
/// </summary>
public class HBRewardWindow : BaseWindowWrapper<HBRewardWindow>
{
    private Text txtValue;
    private Text txtVideoValue;
    private Button btnOpen;
    private Button btnVideo;
    private Button btnClose;

    /// <summary>
    /// The packet being shown. It is set by ShowWindow and read by every later click and close.
    /// </summary>
    private HBConfig hbConfig;

    protected override void InitCtrl()
    {
        txtValue = Util.GetChildControl<Text>(gameObject, "Root/txtValue");
        txtVideoValue = Util.GetChildControl<Text>(gameObject, "Root/btnVideo/txtVideoValue");
        btnOpen = Util.GetChildControl<Button>(gameObject, "Root/btnOpen");
        btnVideo = Util.GetChildControl<Button>(gameObject, "Root/btnVideo");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
    }

    protected override void InitMsg()
    {
        btnOpen.onClick.AddListener(OnBtnOpenClick);
        btnVideo.onClick.AddListener(OnBtnVideoClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnOpen.onClick.RemoveListener(OnBtnOpenClick);
        btnVideo.onClick.RemoveListener(OnBtnVideoClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    /// <summary>
    /// The video button shows only when the packet has a video value, the close button only when
    /// the packet is closeable.
    /// </summary>
    public void ShowWindow(HBConfig config)
    {
        // The config is stored before the window opens, so any handler run during opening already
        // sees it.
        hbConfig = config;
        Singleton<WindowMgr>.Instance.OpenWindow<HBRewardWindow>();
        txtValue.text = "+" + config.value;
        txtVideoValue.text = "+" + config.videovalue;
        // Both visibility flags are set on each show, because one window object is reused for
        // every packet.
        btnVideo.gameObject.SetActiveExten(config.videovalue > 0);
        btnClose.gameObject.SetActiveExten(config.closeable);
        Singleton<NORTETECMgr>.Instance.OnRedPacketOpen(config.configId);
    }

    private void OnBtnOpenClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        // The false flag asks for the plain value and true asks for the video value. Both use
        // OnHBResult as the callback.
        Singleton<NORTETECMgr>.Instance.GetHBReward(hbConfig.configId, false, OnHBResult);
    }

    private void OnBtnVideoClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<NORTETECMgr>.Instance.GetHBReward(hbConfig.configId, true, OnHBResult);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Close();
        // Reports the packet as refused after the window is already closed.
        SingletonMonoBehavior<HBMgr>.Instance.GetHBResult(false);
    }

    // A taken packet adds its reward to the shown count; a failed result keeps the window open and NORTETECMgr shows the message.
    private void OnHBResult(HBGetResult result)
    {
        // A failed code changes nothing. The hasOpen check drops a result that arrives after the
        // player has closed the window, so Close and the reward count do not run twice.
        if (result.code != 0 || !hasOpen)
        {
            return;
        }
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Collect);
        // Only a successful result adds its reward to the count kept by NORTETECMgr.
        Singleton<NORTETECMgr>.Instance.ChangeCurHBCount(result.reward);
        Close();
    }

    private void Close()
    {
        // NORTETECMgr is told first, then WindowMgr closes the window.
        Singleton<NORTETECMgr>.Instance.CloseHBWindow(hbConfig.configId);
        Singleton<WindowMgr>.Instance.CloseWindow<HBRewardWindow>();
    }
}
