/*
 * A notice window whose only control, the "Root/btnSure" button, closes it. The listener is added
 * in InitMsg and removed in ClearMsg, and opening or closing the window does nothing else.
 */
using UnityEngine;
using UnityEngine.UI;


public class SkinTipWindow : BaseWindowWrapper<SkinTipWindow>
{
    private Button btnClose;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
    }

    protected override void OnOpen()
    {
        
    }

    protected override void OnClose()
    {
        base.OnClose();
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
        Singleton<WindowMgr>.Instance.CloseWindow<SkinTipWindow>();
    }
}
