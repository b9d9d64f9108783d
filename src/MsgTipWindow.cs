/*
 * Short tip popup: ShowTip sets the title and opens the window, and Update closes it once
 * closeTime seconds have passed. OnPreOpen resets the timer to zero, and the close button just
 * jumps the timer to closeTime, so the next Update does the closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgTipWindow : BaseWindowWrapper<MsgTipWindow>
{
    Text txtTitle;
    Button btnClose;

    float closeTime = 1.5f;
    float curTime;

    protected override void InitCtrl()
    {
        txtTitle = Util.GetChildControl<Text>(this.gameObject, "imgBG/txtTitle");
        btnClose = Util.GetChildControl<Button>(this.gameObject, "btnClose");
    }

    protected override void OnPreOpen()
    {
        curTime = 0;
    }

    protected override void OnOpen()
    {
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnCloseClick);
    }

    public void ShowTip(string titleStr)
    {
        // The text is set before the window opens, so the tip shows the new title from the start.
        Util.SetText(txtTitle, titleStr);
        Singleton<WindowMgr>.Instance.OpenWindow<MsgTipWindow>();
    }

    void OnCloseClick()
    {
        curTime = closeTime;
    }

    private void Update()
    {
        curTime += Time.deltaTime;
        if(curTime >= closeTime)
        {
            curTime = 0;
            Singleton<WindowMgr>.Instance.CloseWindow<MsgTipWindow>();
        }
    }
}
