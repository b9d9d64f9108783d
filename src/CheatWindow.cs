/*
 * A window with only a close button: InitCtrl finds it, InitMsg wires it to play the click sound
 * and close the window through WindowMgr, and ClearMsg unwires it on destroy.
 */
using UnityEngine.UI;

/// <summary>
/// 作弊窗口：只有关闭按钮。
/// </summary>
public class CheatWindow : BaseWindowWrapper<CheatWindow>
{
    private Button btnClose;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<CheatWindow>();
    }
}
