/*
 * Notice window for a new car: SetData puts the given text into the localized coin-bonus line, and
 * the confirm button closes the window and then sends NewCarWinClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCarWindow : BaseWindowWrapper<NewCarWindow>
{
    Button btnSure;
    Text txtDes;

    protected override void InitCtrl()
    {
        btnSure = Util.GetChildControl<Button>(this.gameObject, "Root/btnSure");
        txtDes = Util.GetChildControl<Text>(this.gameObject, "Root/img/gold/txtDes");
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
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    private void OnBtnSureClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<NewCarWindow>();
        Send.SendMsg(SendType.NewCarWinClose);
    }
    
    public void SetData(string str)
    {
        // str is placed as given into {0} of the localized text.
        txtDes.text = string.Format(RefLanguage.GetValue("new car can get {0}% more coin"), str);
    }
}
