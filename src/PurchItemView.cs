/*
 * Binds one purchase slot to a PurchInfo. SetData shows the item's display text and activates the
 * slot, ClearData hides the slot and drops the data, and the buy button forwards to
 * PurchInfo.TryBuy only while data is bound. The btnBuySuccess object is hidden at construction.
 * SetADData switches the slot to an ad look: it hides the buy button and diamond group and shows
 * the icon tinted with AD_COLOR.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 付费界面的物品栏
/// </summary>
public class PurchItemView
{
    private Image imgDiamond;   //钻石图片
    private Text txtDiamond;    //数量
    private Image imgIcon;      //物品图片
    private Text txtDisplay;    //物品显示文本
    private Text txtCost;       //需要的花费（法币）
    private Button btnBuy;      //出售按钮
    private GameObject diamondGO;//钻石父对象
    private GameObject noADGO;   //去除广告显示父对象

    private PurchInfo purchInfo;
    private GameObject itemGO;

    /// <summary>
    /// Hex color string that ToolMgr.HexToColor parses.
    /// </summary>
    private const string AD_COLOR = "FFAB00FF";
    public PurchItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        imgDiamond = Util.GetChildControl<Image>(itemGO, "imgDiamond/imgIcon");
        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        txtDisplay = Util.GetChildControl<Text>(itemGO, "txtDes");
        txtDiamond = Util.GetChildControl<Text>(itemGO, "imgDiamond/txtCount");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnBuy/txtCost");
        btnBuy = Util.GetChildControl<Button>(itemGO, "btnBuy");
        diamondGO = Util.GetChildControl<RectTransform>(itemGO, "imgDiamond").gameObject;
        noADGO = Util.GetChildControl<RectTransform>(itemGO, "btnBuySuccess").gameObject;
        noADGO.SetActive(false);
        btnBuy.onClick.AddListener(OnBtnBuyClick);
    }

    public void SetData(PurchInfo _purchInfo)
    {
        purchInfo = _purchInfo;
        // The null is stored before the check, so a later buy click does nothing; the slot's
        // visibility is left unchanged.
        if (purchInfo == null)
        {
            Debug.LogError("purchInfo is null!");
            return;
        }
        txtDisplay.text = purchInfo.GetDisPlay();
        Refresh();
        itemGO.SetActive(true);
    }

    public void ClearData()
    {
        itemGO.SetActive(false);
        purchInfo = null;
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    public void Refresh()
    {
        // PurchWindow.RefreshView calls this on every slot; it logs when the slot has no data.
        if (purchInfo == null)
        {
            Debug.LogError("purchInfo is null!");
            return;
        }
    }

    /// <summary>
    /// 广告显示
    /// </summary>
    void SetADData()
    {
        Util.SetActiveExten(btnBuy.gameObject, false);
        Util.SetActiveExten(imgIcon.gameObject, true);
        Util.SetActiveExten(diamondGO, false);
        imgIcon.color = ToolMgr.HexToColor(AD_COLOR);
        // Requires purchInfo to be set, since GetIconName is called on it.
        ToolMgr.SetSprite(imgIcon, purchInfo.GetIconName(), "UI");
    }

    void OnBtnBuyClick()
    {
        // Ignores clicks after ClearData or after a null SetData.
        if (purchInfo != null)
        {
            purchInfo.TryBuy();
        }
    }
}
