/*
 * Popup announcing a newly unlocked road or a new or upgraded refit. One of two SetData overloads
 * fills the text, icon and badge. All three buttons share one close handler, which for refits
 * sends RefitInfoChange before closing. OnClose clears the stored refit so it cannot be resent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindow : BaseWindowWrapper<UnlockWindow>
{
    private Text txtDes;

    private Image imgNew;
    private Image imgIcon;
    private Image imgSuper;

    private Button btnBottomClose;
    private Button btnClose;
    private Button btnSure;

    private Sprite spRoad;

    /// <summary>
    /// Chosen by the SetData overload; the close handler sends its message only for Refit.
    /// </summary>
    private UnlockType unlockType;
    private RefitInfo refitInfo;

    protected override void InitCtrl()
    {
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
        imgNew = Util.GetChildControl<Image>(gameObject, "Root/content/imgNew");
        imgSuper = Util.GetChildControl<Image>(gameObject, "Root/content/imgSuper");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");

        btnBottomClose = Util.GetChildControl<Button>(gameObject, "btnBottomClose");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");

        spRoad = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "icon_Road");
    }

    protected override void OnOpen()
    {
        
    }

    protected override void OnClose()
    {
        base.OnClose();
        refitInfo = null;
    }

    public void SetData(UnlockType type)
    {
        unlockType = type;
        // Only Road sets text and icon; other types keep what the last call showed.
        if(type == UnlockType.Road)
        {
            txtDes.text = RefLanguage.GetValue("Unlock a new road!");
            imgIcon.sprite = spRoad;
        }

        // Road always uses the "new" badge, never the "super" one.
        Util.SetActiveExten(imgNew.gameObject, true);
        Util.SetActiveExten(imgSuper.gameObject, false);
    }

    public void SetData(RefitInfo _refitInfo, bool isSuper = false)
    {
        refitInfo = _refitInfo;
        unlockType = UnlockType.Refit;
        // isSuper picks both the localization key and which badge is visible.
        string des = isSuper ? "Upgrade a refit!" : "Unlock a new refit!";
        txtDes.text = RefLanguage.GetValue(des);
        // Icon name is "Tip" followed by GetIconDes(), loaded from the "UI" atlas.
        ToolMgr.SetSprite(imgIcon, "Tip" + refitInfo.GetIconDes() , "UI");

        Util.SetActiveExten(imgNew.gameObject, !isSuper);
        Util.SetActiveExten(imgSuper.gameObject, isSuper);
    }

    protected override void InitMsg()
    {
        btnBottomClose.onClick.AddListener(OnBtnCloseClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSure.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnBottomClose.onClick.RemoveListener(OnBtnCloseClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSure.onClick.RemoveListener(OnBtnCloseClick);
    }

    private void OnBtnCloseClick()
    {
        // The refitInfo check is needed because OnClose nulls it; a Road SetData sets unlockType,
        // so a stale refit is not sent.
        if(unlockType == UnlockType.Refit && refitInfo != null)
        {
            // Payload is the world id and the refit id as a string, in that order.
            Send.SendMsg(SendType.RefitInfoChange, new object[] { refitInfo.WorldID, refitInfo.refRefit.RefitID.ToString() });
        }

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);

        Singleton<WindowMgr>.Instance.CloseWindow<UnlockWindow>();
    }
}
