/*
 * Window with one tab per facility; each tab pairs a FacilityInfo from FacilityMgr with one of
 * four proxy panels. InitCtrl finds the controls, hides the tab template and builds the tabs. On
 * open, each panel is opened, then OpenRefresh decides which tabs are visible, whether the
 * multi-tab or single-tab frame is used, and which tab is selected. A tab click goes out as a
 * FacilitiesChoosePage message and comes back to Choose, which recolours every tab and shows only
 * the chosen panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FacilitiesWindow : BaseWindowWrapper<FacilitiesWindow>
{
    private Button btnClose;

    private Button btnSingleClose;

    private WaitProxy waitProxy;

    private RefitProxy refitProxy;

    private UltraProxy ultraProxy;

    private ManagerProxy managerProxy;

    private Transform moreGameTR;

    private GameObject itemPrefab;

    private RectTransform parentRT;

    private RectTransform mulBG;

    private RectTransform singleBG;

    private List<FacilityProxy> itemProxyList = new List<FacilityProxy>();

    private List<FacilitiesItemView> itemViewList = new List<FacilitiesItemView>();

    public FacilitiesType CurFacilitiesType { get; set; } = FacilitiesType.Station;

    const int SHOW_MUL_PAGE_COUNT = 2;

    protected override void InitCtrl()
    {
        // The "itemPage" child is a template: it is hidden below and cloned under pageRoot once
        // per facility by RefreshList.
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/mulBG/pageRoot/itemPage").gameObject;
        parentRT = Util.GetChildControl<RectTransform>(gameObject, "Root/mulBG/pageRoot");

        waitProxy = Util.GetChildControl<WaitProxy>(gameObject, "Root/part/stationRoot");
        refitProxy = Util.GetChildControl<RefitProxy>(gameObject, "Root/part/refitRoot");
        ultraProxy = Util.GetChildControl<UltraProxy>(gameObject, "Root/part/ultraRoot");
        managerProxy = Util.GetChildControl<ManagerProxy>(gameObject, "Root/part/managerRoot");

        btnClose = Util.GetChildControl<Button>(gameObject, "Root/closeRoot/btnClose");
        btnSingleClose = Util.GetChildControl<Button>(gameObject, "Root/closeRoot/btnSingleClose");
        moreGameTR = Util.GetChildControl<Transform>(gameObject, "Root/MoreGameTemplate");
        mulBG = Util.GetChildControl<RectTransform>(gameObject, "Root/mulBG");
        singleBG = Util.GetChildControl<RectTransform>(gameObject, "Root/singleBG");

        itemPrefab.gameObject.SetActiveExten(false);

        InitData();
    }

    protected override void OnOpen()
    {
        waitProxy.OnOpen();
        refitProxy.OnOpen();
        ultraProxy.OnOpen();
        managerProxy.OnOpen();

        // OpenRefresh runs after the panels' OnOpen, so a panel shown by Choose has already been
        // opened before its OnEndOpen is called.
        OpenRefresh();

        Send.SendMsg(SendType.OpenWaitWin);
    }

    protected override void OnClose()
    {
        base.OnClose();

        waitProxy.OnClose();
        refitProxy.OnClose();
        ultraProxy.OnClose();
        managerProxy.OnClose();

        Send.SendMsg(SendType.CloseWaitWin);
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSingleClose.onClick.AddListener(OnBtnCloseClick);

        Send.RegisterMsg(SendType.TryShowMoreGame, OnTryShowMoreGame);
        Send.RegisterMsg(SendType.FacilitiesChoosePage, OnFacilitiesChoosePage);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSingleClose.onClick.RemoveListener(OnBtnCloseClick);

        Send.UnregisterMsg(SendType.TryShowMoreGame, OnTryShowMoreGame);
        Send.UnregisterMsg(SendType.FacilitiesChoosePage, OnFacilitiesChoosePage);
    }

    void OnFacilitiesChoosePage(params object[] _objs)
    {
        // The first payload item must be a FacilitiesType; FacilitiesItemView.OnBtnClick sends
        // exactly that.
        Choose((FacilitiesType)_objs[0]);
    }

    #region Click
    void OnBtnCloseClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<FacilitiesWindow>();
    }

    void OnTryShowMoreGame(params object[] _objs)
    {

    }
    #endregion
    #region Data
    void InitData()
    {
        // This order pairs with FacilityMgr.facilityInfoList by index in RefreshList. The info
        // list must therefore list facilities in this same order and have at most four entries, or
        // the proxy lookup runs past the list.
        itemProxyList.Add(waitProxy);
        itemProxyList.Add(refitProxy);
        itemProxyList.Add(managerProxy);
        itemProxyList.Add(ultraProxy);

        waitProxy.Init();
        refitProxy.Init();
        ultraProxy.Init();
        managerProxy.Init();

        RefreshList();
    }

    /// <summary>
    /// 打开刷新
    /// </summary>
    void OpenRefresh()
    {
        // A tab counts as visible if its IsShow flag is false, or if it is being newly shown right
        // now. IsShow true means the tab has not been revealed yet.
        int showCount = 0;
        FacilitiesItemView showItem = null;
        foreach (var _itemView in itemViewList)
        {
            // A tab that has reached its level while still unrevealed is revealed now, counted and
            // selected. If several tabs qualify, the last one in list order stays selected.
            if (_itemView.CurFacilityInfo.IsEnoughLevel() && _itemView.CurFacilityInfo.IsShow == true)
            {
                _itemView.CurFacilityInfo.IsShow = false;
                showItem = _itemView;
                _itemView.SetActive(true);
                showCount++;
                Choose(_itemView.CurFacilityInfo.refFacility.FacilitiesType);
            }
            else
            {
                if (!_itemView.CurFacilityInfo.IsShow)
                {
                    showCount++;
                }
                _itemView.SetActive(!_itemView.CurFacilityInfo.IsShow);
            }
        }
        // Two or more visible tabs use the multi-tab frame and its close button; one or none use
        // the single frame. For example, three visible tabs give showCount 3 and the multi frame.
        var isMul = showCount >= SHOW_MUL_PAGE_COUNT;
        mulBG.gameObject.SetActiveExten(isMul);
        btnClose.gameObject.SetActiveExten(isMul);
        singleBG.gameObject.SetActiveExten(!isMul);
        btnSingleClose.gameObject.SetActiveExten(!isMul);

        // A newly revealed tab keeps the selection made in the loop, so the manager checks below
        // are skipped.
        if (showItem != null)
        {
            return;
        }

        var worldId = Singleton<WorldMgr>.Instance.WorldID;
        var isCanUnlockRefit = Singleton<RefitMgr>.Instance.IsCanUnlock(worldId);
        var isCanUpgradeWait = Singleton<WaitingMgr>.Instance.IsCanUpgrade(worldId);
        var isCanUpgradeRefit = Singleton<RefitMgr>.Instance.IsCanUpgrade(worldId);
        // Refit is chosen when only refit has work (waiting cannot upgrade, while refit can unlock
        // or upgrade). Station is chosen when only waiting can upgrade. Otherwise, e.g. when both
        // or neither can act, the last chosen tab is kept.
        if(!isCanUpgradeWait && (isCanUnlockRefit || isCanUpgradeRefit))
        {
            Choose(FacilitiesType.Refit);
        }
        else if((!isCanUnlockRefit && !isCanUpgradeRefit) && isCanUpgradeWait)
        {
            Choose(FacilitiesType.Station);
        }
        else
        {
            Choose(CurFacilitiesType);
        }
    }

    public void Choose(FacilitiesType type)
    {
        // None is ignored, leaving the selection and the tab colours unchanged.
        if(type == FacilitiesType.None)
        {
            return;
        }

        if(CurFacilitiesType != type)
        {
            CurFacilitiesType = type;
        }

        foreach(var itemView in itemViewList)
        {
            // The tab whose facility type matches is refreshed as selected, which shows its panel;
            // every other tab's panel is hidden. If no tab matches, all panels hide.
            itemView.Refresh(itemView.CurFacilityInfo.refFacility.FacilitiesType == type);
        }
    }

    void RefreshList()
    {
        for(int i = 0; i < Singleton<FacilityMgr>.Instance.facilityInfoList.Count; i++)
        {
            var itemGO = GameObject.Instantiate(itemPrefab, parentRT, false);
            var itemView = new FacilitiesItemView(itemGO);
            itemViewList.Add(itemView);

            itemView.SetData(Singleton<FacilityMgr>.Instance.facilityInfoList[i], itemProxyList[i]);
        }
    }
    #endregion
}

/// <summary>
/// Wraps one cloned tab: it holds the facility info and its panel proxy, colours itself by
/// selection, and reports clicks through the message bus rather than calling the window directly.
/// </summary>
public class FacilitiesItemView
{
    GameObject itemGO;
    Image imgPage;
    Text txtDes;
    Button btnClick;

    public FacilityProxy itemProxy;
    public FacilityInfo CurFacilityInfo { get; private set; }

    public FacilitiesItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        imgPage = itemGO.GetComponent<Image>();
        btnClick = itemGO.GetComponent<Button>();
        txtDes = Util.GetChildControl<Text>(itemGO, "txtTitle");

        btnClick.onClick.AddListener(OnBtnClick);
    }

    public void SetData(FacilityInfo _facilityInfo, FacilityProxy _itemProxy)
    {
        // Both fields are stored before the null check. A null argument therefore leaves the view
        // holding nulls, and later Refresh calls only log an error.
        CurFacilityInfo = _facilityInfo;
        itemProxy = _itemProxy;

        if(CurFacilityInfo == null || itemProxy == null)
        {
            Debug.LogError("facilityInfo or itemProxy is null!");
            return;
        }

        txtDes.text = RefLanguage.GetValue(CurFacilityInfo.refFacility.Des);
        Refresh(false);
    }

    public void ClearData()
    {
        CurFacilityInfo = null;
        itemProxy = null;
        itemGO.SetActive(false);
    }

    public void SetActive(bool show)
    {
        itemGO.SetActiveExten(show);
    }

    public void Refresh(bool choose)
    {
        if (CurFacilityInfo == null || itemProxy == null)
        {
            Debug.LogError("facilityInfo or itemProxy is null!");
            return;
        }

        // Selected and unselected tabs swap the same two colours between the background and the
        // title.
        imgPage.color = choose ? ToolMgr.HexToColor("FFFFFFFF") : ToolMgr.HexToColor("EF636AFF");
        txtDes.color = choose ? ToolMgr.HexToColor("EF636AFF") : ToolMgr.HexToColor("FFFFFFFF");
        itemProxy.gameObject.SetActiveExten(choose);

        if (choose)
        {
            // OnEndOpen runs every time the tab is chosen, including when the already selected tab
            // is chosen again.
            itemProxy.OnEndOpen();
        }
    }

    void OnBtnClick()
    {
        if (CurFacilityInfo == null)
        {
            return;
        }
        Send.SendMsg(SendType.FacilitiesChoosePage, CurFacilityInfo.refFacility.FacilitiesType);
    }
}
