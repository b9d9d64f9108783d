/*
 * Drives one row of the bottom upgrade list. The constructor finds the row's child widgets and
 * preloads the locked and unlocked background sprites. SetData binds a BottomDataInfo and fills
 * the icon and localized label, and Refresh redraws the value, cost and clickable state from that
 * data. A click calls TryUpgrade on the bound data, and the first successful upgrade marks the
 * upgrade teach step done. Refresh reads dataInfo directly, so SetData must have bound a non-null
 * value first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BottomDataItemView {
    public RectTransform rt { get; private set; }
    public BottomDataInfo DataInfo {
        get { return dataInfo; }
    }

    private Image imgBG;
    private Image imgArrow;
    private Image imgIcon;
    private Text txtDes;
    private Text txtValue;
    private Text txtUpgrade;
    private Text txtCost;

    private Button btnData;
    private RectTransform handRT;

    private GameObject itemGo;

    private Sprite spUnlock;
    private Sprite spLock;
    private BottomDataInfo dataInfo;

    private TeachInfo teachUpgrade;

    /// <summary>
    /// Child paths are relative to the row object, and txtCost sits under txtUpgrade. The arrow and
    /// hand start hidden; SetActive and Refresh decide when to show them.
    /// </summary>
    public BottomDataItemView(GameObject _itemGo) {
        itemGo = _itemGo;
        rt = itemGo.GetComponent<RectTransform>();
        btnData = itemGo.GetComponent<Button>();
        imgBG = Util.GetChildControl<Image>(itemGo, "imgBG");
        imgArrow = Util.GetChildControl<Image>(itemGo, "imgArrow");
        imgIcon = Util.GetChildControl<Image>(itemGo, "imgIcon");
        txtDes = Util.GetChildControl<Text>(itemGo, "txtDes");
        txtUpgrade = Util.GetChildControl<Text>(itemGo, "txtUpgrade");
        txtCost = Util.GetChildControl<Text>(itemGo, "txtUpgrade/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGo, "txtValue");

        handRT = Util.GetChildControl<RectTransform>(itemGo, "hand");
        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "bottomUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "bottomLock");
        imgArrow.gameObject.SetActive(false);
        handRT.gameObject.SetActive(false);
        teachUpgrade = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_UPGRADE);

        btnData.onClick.AddListener(OnBtnDataClick);
    }

    /// <summary>
    /// A null argument only clears the binding and leaves the widgets unchanged. Car rows are shown
    /// at once, while other rows stay hidden until ShowActive is called, as the panel's ShowBottom
    /// does.
    /// </summary>
    public void SetData(BottomDataInfo _dataInfo) {
        dataInfo = _dataInfo;
        if (dataInfo == null) {
            return;
        }

        ToolMgr.SetSprite(imgIcon, "icon_" + dataInfo.StrDes, "UI");
        txtDes.text = RefLanguage.GetValue(dataInfo.StrDes);
        if (dataInfo.DataType == DataType.Car) {
            ShowActive();
        }

        Refresh();
    }

    public void ClearData() {
        dataInfo = null;
        itemGo.SetActive(false);
    }

    public void ShowActive() {
        itemGo.SetActive(true);
    }

    public void Refresh() {
        txtValue.text = dataInfo.GetAttributeDes();
        txtCost.text = dataInfo.GetCostDes();
        SetActive(dataInfo.CanUpgrade());
        // The hand hint appears only on the car row, and only while that row can upgrade and the
        // upgrade teach step matches the current level and is not yet done. At teach index 1 this
        // also advances the teach sequence.
        if (dataInfo.DataType == DataType.Car && dataInfo.CanUpgrade() && teachUpgrade.IsEqualLevel() && !teachUpgrade.HasTeach()) {
            Util.SetActiveExten(handRT.gameObject, true);
            if (Singleton<TeachMgr>.Instance.TeachIndex == 1) {
                Send.SendMsg(SendType.NexTeach);
            }
        } else {
            Util.SetActiveExten(handRT.gameObject, false);
        }
    }

    /// <summary>
    /// Disabling the Button component blocks clicks while the row cannot upgrade, and the arrow
    /// follows the same flag.
    /// </summary>
    private void SetActive(bool isActive) {
        btnData.enabled = isActive;
        imgBG.sprite = isActive ? spUnlock : spLock;
        imgArrow.gameObject.SetActive(isActive);
    }
   
    private void OnBtnDataClick() {
        if (dataInfo == null) {
            return;
        }

        // Only a successful upgrade marks the teach step done, so a failed click leaves the hint
        // and the teach state unchanged.
        bool isOK = dataInfo.TryUpgrade(false);
        if (isOK && !teachUpgrade.HasTeach()) {
            teachUpgrade.SetHasTeach(true);
            Send.SendMsg(SendType.NexTeach);
        }
    }
}
