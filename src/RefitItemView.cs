/*
 * Binds one refit row's UI to a RefitInfo and routes its buttons. The constructor finds child
 * controls by path and wires their clicks. SetData stores the info, sets the icon and title, shows
 * the row and calls Refresh; ClearData drops the info and hides the row. Refresh redraws value,
 * cost and button state from the info, and switches between the full upgrade button and the mini
 * upgrade plus AD pair. Both upgrade buttons share one handler, and the AD button opens
 * RefitUpgradeWindow with this row's info.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefitItemView
{
    private Image imgIcon;
    private Image imgArrow;
    private Text txtDes;
    private Text txtValue;
    private Text txtCost;
    private Text txtCostMini;
    private Button btnAD;
    private Button btnUpgrade;
    private Button btnUpgradeMini;

    private GameObject itemGO;
    private RefitInfo refitInfo;

    /// <summary>
    /// Listeners are added here and not removed anywhere in this class, so one view is meant to be
    /// built per item GameObject and reused through SetData and ClearData.
    /// </summary>
    public RefitItemView(GameObject _itemGo)
    {
        itemGO = _itemGo;

        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        imgArrow = Util.GetChildControl<Image>(itemGO, "imgArrow");
        txtDes = Util.GetChildControl<Text>(itemGO, "txtDes");

        btnAD = Util.GetChildControl<Button>(itemGO, "btnAD");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnUpgrade/txtCost");
        txtCostMini = Util.GetChildControl<Text>(itemGO, "btnUpgradeMini/txtCostMini");
        txtValue = Util.GetChildControl<Text>(itemGO, "txtValue");

        btnUpgrade = Util.GetChildControl<Button>(itemGO, "btnUpgrade");
        btnUpgradeMini = Util.GetChildControl<Button>(itemGO, "btnUpgradeMini");

        btnAD.onClick.AddListener(OnBtnADClick);
        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);
        btnUpgradeMini.onClick.AddListener(OnBtnUpgradeClick);

        // The arrow starts hidden; Refresh shows it only while the info has IsSuperRefit set.
        imgArrow.gameObject.SetActiveExten(false);
    }

    public void SetData(RefitInfo _refitInfo)
    {
        refitInfo = _refitInfo;
        if (refitInfo == null)
        {
            Debug.LogErrorFormat("set refit data is null!");
            return;
        }

        ToolMgr.SetSprite(imgIcon, refitInfo.GetIconDes());

        txtDes.text = refitInfo.GetTitleDes();

        itemGO.SetActive(true);
        Refresh();
    }

    public void ClearData()
    {
        refitInfo = null;
        itemGO.SetActive(false);
    }

    /// <summary>
    /// Reads refitInfo with no null check, so it is called only after SetData has stored a non-null
    /// info.
    /// </summary>
    public void Refresh()
    {
        txtValue.text = refitInfo.GetAttributeDes();
        txtCost.text = refitInfo.GetCostDes();
        txtCostMini.text = refitInfo.GetCostDes();

        // CanBuy picks the sprite for both upgrade buttons: "btnCollect" when the upgrade is
        // affordable, "btnLock" otherwise.
        ToolMgr.SetSprite(btnUpgrade.image, refitInfo.CanBuy() ? "btnCollect" : "btnLock");
        ToolMgr.SetSprite(btnUpgradeMini.image, refitInfo.CanBuy() ? "btnCollect" : "btnLock");
        imgArrow.gameObject.SetActiveExten(refitInfo.IsSuperRefit);

        // In super-upgrade mode the full button is hidden and the mini button and AD button share
        // the row. Otherwise only the full button shows, and its Button component is turned off
        // when CanBuy is false; the mini button's enabled state is not changed here.
        if (refitInfo.IsShowSuperUpgrade())
        {
            btnUpgrade.gameObject.SetActiveExten(false);
            btnUpgradeMini.gameObject.SetActiveExten(true);
            btnAD.gameObject.SetActiveExten(true);
        }
        else
        {
            btnUpgradeMini.gameObject.SetActiveExten(false);
            btnUpgrade.gameObject.SetActiveExten(true);
            btnAD.gameObject.SetActiveExten(false);
            btnUpgrade.enabled = refitInfo.CanBuy();
        }
    }

    private void OnBtnUpgradeClick()
    {
        if (refitInfo != null)
        {
            // Passes false to TryUpgrade, and RefitInfo decides what the flag does.
            refitInfo.TryUpgrade(false);
        }
    }

    private void OnBtnADClick()
    {
        // The window is opened first, then given this row's info through its static Instance.
        Singleton<WindowMgr>.Instance.OpenWindow<RefitUpgradeWindow>();
        BaseWindowWrapper<RefitUpgradeWindow>.Instance.SetData(refitInfo);
    }
}
