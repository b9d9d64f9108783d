/*
 * Window listing three upgradeable waiting stats from WaitingMgr: capacity, queue and customers.
 * RefreshList builds or reuses one WaitItemView per stat and sizes the scroll content; RefreshView
 * re-reads values on gold, world and waiting changes. Opening and closing send OpenWaitWin and
 * CloseWaitWin. WaitItemView shows one WaitingInfo and forwards upgrade clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaitingWindow : BaseWindowWrapper<WaitingWindow>
{
    private RectTransform transListParent;
    private GridLayoutGroup layoutGroup;
    private RectTransform rootRT;
    private GameObject itemPrefab;
    private Transform moreGameTR;
    private Button btnClose;

    /// <summary>
    /// Pool of row views reused across opens; rows are created only when the pool is shorter than
    /// needed.
    /// </summary>
    private List<WaitItemView> itemViewList = new List<WaitItemView>();

    protected override void InitCtrl()
    {
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        layoutGroup = Util.GetChildControl<GridLayoutGroup>(gameObject, "Root/SR/content");
        moreGameTR = Util.GetChildControl<Transform>(gameObject, "Root/MoreGameTemplate");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/wait").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        rootRT = Util.GetChildControl<RectTransform>(gameObject, "Root");
        // The template row stays hidden; only its clones are shown.
        itemPrefab.gameObject.SetActive(false);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Resets any offset from SetRootPos on each open, so SetRootPos must run after opening to
        // take effect.
        rootRT.anchoredPosition = Vector2.zero;
    }

    protected override void OnOpen()
    {
        Send.SendMsg(SendType.OpenWaitWin);
        RefreshList();
    }

    protected override void OnClose()
    {
        base.OnClose();

        Send.SendMsg(SendType.CloseWaitWin);
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.TryShowMoreGame, OnTryShowMoreGame);
        Send.RegisterMsg(SendType.WaitingInfoChange, OnWaitingInfoChange);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.TryShowMoreGame, OnTryShowMoreGame);
        Send.UnregisterMsg(SendType.WaitingInfoChange, OnWaitingInfoChange);
    }

    public void SetRootPos()
    {
        if(Singleton<BattleMgr>.Instance.deviceType == DeviceType.PhoneX)
        {
            // Keeps x and moves the root to y 110 for the single device type checked.
            rootRT.anchoredPosition = new Vector2(rootRT.anchoredPosition.x, 110);
        }
    }

    private void OnTryShowMoreGame(params object[] _objs)
    {
    }

    private void OnWaitingInfoChange(params object[] _objs)
    {
        RefreshView();
    }

    private void OnGoldChange(params object[] _objs)
    {
        RefreshView();
    }

    private void OnStationChange(params object[] _objs)
    {
        RefreshView();
    }

    private void RefreshList()
    {
        var waitData = Singleton<WaitingMgr>.Instance.GetCurWaitData();

        // Fixed row count, matching the three entries built on the next line.
        int targetNum = 3;

        List<WaitingInfo> waitInfoList = new List<WaitingInfo> { waitData.capacityInfo, waitData.QueueInfo, waitData.customersInfo };

        for (int i = 0; i < targetNum; i++)
        {
            var waitInfo = waitInfoList[i];
            WaitItemView itemView = null;
            if (itemViewList.Count > i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                itemView = new WaitItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemView);
            }
            itemView.SetData(waitInfo);
        }

        // Pooled rows past targetNum are hidden, not destroyed.
        for (int i = targetNum; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }

        // Height covers targetNum + 1 rows: a 100 cell height and 10 spacing give 4 * 110 = 440;
        // width delta is 0.
        transListParent.sizeDelta = new Vector2(0, (targetNum + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    /// <summary>
    /// Re-reads values on existing rows only; it does not rebuild or resize the list.
    /// </summary>
    private void RefreshView()
    {
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }

    void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<WaitingWindow>();
    }
}

/// <summary>
/// One row of the waiting list, bound to a WaitingInfo and reused by WaitingWindow.
/// </summary>
public class WaitItemView
{
    private Image imgIcon;
    private Image imgUpgrade;

    private Text txtDes;
    private Text txtValue;
    private Text txtCost;
    private Text txtIntroduce;

    private Button btnUpgrade;

    private GameObject itemGO;

    private WaitingInfo waitingInfo;
    private Sprite spUnlock;
    private Sprite spLock;

    public WaitItemView(GameObject _itemGo)
    {
        itemGO = _itemGo;
        imgIcon = Util.GetChildControl<Image>(itemGO, "imgIcon");
        imgUpgrade = Util.GetChildControl<Image>(itemGO, "btnUpgrade");
        txtDes = Util.GetChildControl<Text>(itemGO, "txtDes");
        txtCost = Util.GetChildControl<Text>(itemGO, "btnUpgrade/txtCost");
        txtValue = Util.GetChildControl<Text>(itemGO, "txtValue");
        txtIntroduce = Util.GetChildControl<Text>(itemGO, "txtIntroduce");

        btnUpgrade = Util.GetChildControl<Button>(itemGO, "btnUpgrade");
        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnUnlock");
        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnLock");
        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);
    }

    /// <summary>
    /// Title, icon and intro are set once here; Refresh updates only the values that change.
    /// </summary>
    public void SetData(WaitingInfo _waitingInfo)
    {
        waitingInfo = _waitingInfo;
        // On null the row logs and returns without changing its visibility.
        if (waitingInfo == null)
        {
            Debug.LogErrorFormat("set refit data is null!");
            return;
        }
        txtIntroduce.text = waitingInfo.GetIntroduceDes();
        ToolMgr.SetSprite(imgIcon, waitingInfo.GetIconDes(), "UI");
        txtDes.text = RefLanguage.GetValue(waitingInfo.GetTitleDes());
        itemGO.SetActive(true);
        Refresh();
    }

    public void ClearData()
    {
        waitingInfo = null;
        itemGO.SetActive(false);
    }

    /// <summary>
    /// Needs waitingInfo set; the sprite and the enabled flag both follow CanUpgrade.
    /// </summary>
    public void Refresh()
    {
        txtValue.text = waitingInfo.GetAttributeDes();        
        txtCost.text = waitingInfo.GetCostDes();
        imgUpgrade.sprite =  waitingInfo.CanUpgrade() ? spUnlock : spLock;
        btnUpgrade.enabled = waitingInfo.CanUpgrade();
    }

    private void OnBtnUpgradeClick()
    {
        if(waitingInfo != null)
        {
            // The false argument is passed to TryUpgrade unchanged.
            waitingInfo.TryUpgrade(false);
        }
    }
}
