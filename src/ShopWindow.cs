/*
 * Shop window with a close button and an info panel that shows an item's id. Every open starts
 * with the panel hidden, and OpenInfoView fills the panel and shows it. InitMsg and ClearMsg add
 * and remove the same two handlers, so they must be called in pairs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店窗口：点击未能使用的商品时打开它的信息面板。
/// </summary>
public class ShopWindow : BaseWindowWrapper<ShopWindow>
{
    private Button btnClose;
    private GameObject infoViewGO;
    private Text txtItemId;
    private Button btnInfoClose;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        infoViewGO = Util.GetChildControl<RectTransform>(gameObject, "Root/infoView").gameObject;
        txtItemId = Util.GetChildControl<Text>(gameObject, "Root/infoView/txtItemId");
        btnInfoClose = Util.GetChildControl<Button>(gameObject, "Root/infoView/btnClose");
    }

    protected override void OnOpen()
    {
        // Hides a panel left open on the last visit, so each open starts on the list.
        infoViewGO.SetActiveExten(false);
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnInfoClose.onClick.AddListener(OnBtnInfoCloseClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnInfoClose.onClick.RemoveListener(OnBtnInfoCloseClick);
    }

    public void OpenInfoView(ShopItemInfo itemInfo)
    {
        // Both itemInfo and its refShop must be non-null, and the panel shows only the numeric
        // ItemId.
        txtItemId.text = itemInfo.refShop.ItemId.ToString();
        infoViewGO.SetActiveExten(true);
    }

    private void OnBtnInfoCloseClick()
    {
        infoViewGO.SetActiveExten(false);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<ShopWindow>();
    }
}
