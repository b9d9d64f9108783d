/*
 * Shows a fixed two-line warning built from localized text, with one close button. Closing removes
 * the window and then sends ConfirmStopSaboteur, so listeners act only after the tip is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipSaboteurWindow : BaseWindowWrapper<TipSaboteurWindow>
{
    private Button btnClose;
    private Text txtDes;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtDes");

        // The two localized sentences are joined with a newline into one text block.
        txtDes.text = RefLanguage.GetValue("Saboteur will destroying road") + "\n" + RefLanguage.GetValue("Stop him");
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
        Singleton<WindowMgr>.Instance.CloseWindow<TipSaboteurWindow>();
        
        Send.SendMsg(SendType.ConfirmStopSaboteur);
    }
}
