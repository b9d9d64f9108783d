/*
 * Asks the player to rate the game. On open, the prompt text is localized from rateDes. The
 * confirm button plays a click, calls HWManager.OpenRate, sends AlreadyRate and closes the window,
 * while the close button only closes it. Only the confirm path sends AlreadyRate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 评论窗口
/// </summary>
public class RateWindow : BaseWindowWrapper<RateWindow>
{
    Button btnClose;
    Button btnSure;
    Text txtDes;
    /// <summary>
    /// Lookup key passed to RefLanguage.GetValue; it is not shown directly.
    /// </summary>
    string rateDes = "Do you like our game?";
    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/txtDes");
    }

    protected override void OnOpen()
    {
        Refresh();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSure.onClick.AddListener(OnBtnRateClick);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSure.onClick.RemoveListener(OnBtnRateClick);
    }

    private void Refresh()
    {
        txtDes.text = RefLanguage.GetValue(rateDes);
    }


    /// <summary>
    ///评论
    /// </summary>
    void OnBtnRateClick()
    {
        SettingsMgr.Instance.PlaySound(SoundType.Click);
        HWManager.Instance.OpenRate();
        // Sent after the rating page is requested and before the window closes.
        Send.SendMsg(SendType.AlreadyRate);
        WindowMgr.Instance.CloseWindow<RateWindow>();
    }
    void OnBtnCloseClick()
    {
        SettingsMgr.Instance.PlaySound(SoundType.Click);
        WindowMgr.Instance.CloseWindow<RateWindow>();
    }
}
