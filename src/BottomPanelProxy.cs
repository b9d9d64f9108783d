/*
 * Controls the bottom panel, which holds the upgrade rows, the side buttons, the new-item dots and
 * the two timer tips. Init caches child widgets and teach records and hides them. OnOpen draws the
 * current state and then subscribes click listeners and Send messages, and OnClose removes exactly
 * the same set. Message handlers route game events to RefreshView to redraw rows, RefreshList to
 * rebind rows, RefreshRedPoint to update dots, or DOTween slides. Side buttons are revealed when
 * their teach step fires through CanShowTeach.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BottomPanelProxy : MonoBehaviour {
    private GameObject itemPrefab;
    private GameObject handRepair;
    private GameObject handFacility;
    private GameObject handOrder;
    private RectTransform fingerWorldRT;
    private RectTransform transListParent;
    private FlyBonusProxy flyBonusProxy;

    private Button btnWorld;
    private Button btnWait;
    private Button btnRepair;
    private Button btnOrder;
    private Button btnPurch;

    private RectTransform waitRT;
    private RectTransform worldRT;
    private RectTransform repairRT;
    private RectTransform orderRT;

    private RectTransform ultraTipRT;
    private RectTransform managerTipRT;

    private Text txtUltraTime;
    private Text txtManagerTime;

    private Image imgOrderNew;
    private Image imgWaitNew;
    private Image imgStationNew;

    /// <summary>
    /// Row views are reused by index across RefreshList calls. Entries beyond the data count are
    /// hidden and cleared but kept in the list.
    /// </summary>
    private List<BottomDataItemView> itemViewList = new List<BottomDataItemView>();

    /// <summary>
    /// Side buttons slide between anchored X 450, the hidden position, and 315, the shown position,
    /// over moveTime seconds.
    /// </summary>
    private float showRightPos = 315;
    private float hideRightPos = 450;
    private float showLeftPos = -315;
    private float hideLeftPos = -450;
    private float moveTime = 0.65f;

    /// <summary>
    /// Timer tips slide between anchored X 450 when hidden and 284 when shown.
    /// </summary>
    private float tipShowX = 284;
    private float tipHideX = 450;

    private TeachInfo teachWait;
    private TeachInfo teachOrder;
    private TeachInfo teachRefit;
    private TeachInfo teachWorld;
    private TeachInfo teachBottom;
    private TeachInfo teachSkin;
    private TeachInfo teachManager;
    private TeachInfo teachUltra;

    /// <summary>
    /// Live tweens are kept so the next slide can kill the previous one first; otherwise two tweens
    /// would drive the same anchoredPosition.
    /// </summary>
    private Tweener repairTW;
    private Tweener tipManagerTW;
    private Tweener tipUltraTW;

    /// <summary>
    /// Must run before OnOpen, because every later method uses these cached references. The hidden
    /// content/btnBottom row is the template that RefreshList clones.
    /// </summary>
    public void Init() {
        handRepair = Util.GetChildControl<RectTransform>(gameObject, "btnRepair/hand").gameObject;
        handFacility = Util.GetChildControl<RectTransform>(gameObject, "btnWait/hand").gameObject;
        handOrder = Util.GetChildControl<RectTransform>(gameObject, "btnOrder/hand").gameObject;

        fingerWorldRT = Util.GetChildControl<RectTransform>(gameObject, "btnWorld/hand");

        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "content/btnBottom").gameObject;
        flyBonusProxy = Util.GetChildControl<FlyBonusProxy>(gameObject, "btnFlyBonus");

        transListParent = Util.GetChildControl<RectTransform>(gameObject, "content");
        btnPurch = Util.GetChildControl<Button>(gameObject, "btnPurch");

        btnWorld = Util.GetChildControl<Button>(gameObject, "btnWorld");
        btnWait = Util.GetChildControl<Button>(gameObject, "btnWait");
        btnRepair = Util.GetChildControl<Button>(gameObject, "btnRepair");
        btnOrder = Util.GetChildControl<Button>(gameObject, "btnOrder");

        orderRT = Util.GetChildControl<RectTransform>(gameObject, "btnOrder");
        waitRT = Util.GetChildControl<RectTransform>(gameObject, "btnWait");
        worldRT = Util.GetChildControl<RectTransform>(gameObject, "btnWorld");
        repairRT = Util.GetChildControl<RectTransform>(gameObject, "btnRepair");

        ultraTipRT = Util.GetChildControl<RectTransform>(gameObject, "ultraTip");
        managerTipRT = Util.GetChildControl<RectTransform>(gameObject, "managerTip");

        txtUltraTime = Util.GetChildControl<Text>(gameObject, "ultraTip/txtTime");
        txtManagerTime = Util.GetChildControl<Text>(gameObject, "managerTip/txtTime");

        imgWaitNew = Util.GetChildControl<Image>(gameObject, "btnWait/imgNew");
        imgOrderNew = Util.GetChildControl<Image>(gameObject, "btnOrder/imgNew");
        imgStationNew = Util.GetChildControl<Image>(gameObject, "btnWorld/imgNew");

        teachWait = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_FABRIC);
        teachRefit = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_REFIT);
        teachWorld = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_WORLD);
        teachBottom = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_BOTTOM);
        teachOrder = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_ORDER);
        teachSkin = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_SKIN);
        teachManager = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_MANAGER);
        teachUltra = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_ULTRA);

        fingerWorldRT.gameObject.SetActive(false);

        imgWaitNew.gameObject.SetActive(false);
        imgOrderNew.gameObject.SetActive(false);
        imgStationNew.gameObject.SetActive(false);
        btnRepair.gameObject.SetActive(false);
        handRepair.SetActive(false);
        handFacility.SetActive(false);
        handOrder.SetActive(false);
        flyBonusProxy.Init();

        itemPrefab.SetActive(false);
        btnOrder.gameObject.SetActive(false);
        Util.SetActiveExten(btnPurch.gameObject, false);
        Util.SetActiveExten(managerTipRT.gameObject, false);
        Util.SetActiveExten(ultraTipRT.gameObject, false);
    }

    /// <summary>
    /// Each AddListener and RegisterMsg here has a matching removal in OnClose. UnityEvent does not
    /// deduplicate listeners, so calling OnOpen twice without OnClose attaches the click handlers
    /// twice.
    /// </summary>
    public void OnOpen() {
        RefreshBtn();
        RefreshList();
        RefreshRedPoint();

        flyBonusProxy.OnOpen();
        btnWait.onClick.AddListener(OnBtnWaitClick);
        btnWorld.onClick.AddListener(OnBtnWorldClick);
        btnOrder.onClick.AddListener(OnBtnOrderClick);
        btnPurch.onClick.AddListener(OnBtnPurchClick);
        btnRepair.onClick.AddListener(OnBtnRepairClick);

        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.RegisterMsg(SendType.ClearSaboteur, OnClearSaboteur);
        Send.RegisterMsg(SendType.SetStationTip, OnSetStationTip);
        Send.RegisterMsg(SendType.RefreshRedPoint, OnRefreshRedPoint);
        Send.RegisterMsg(SendType.WaitingInfoChange, OnWaitInfoChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.SuperMgrClickData, OnSuperClickData);
        Send.RegisterMsg(SendType.SuperMgrClickWait, OnSuperClickWait);
        Send.RegisterMsg(SendType.SuperMgrClickRefit, OnSuperClickRefit);
        Send.RegisterMsg(SendType.SuperMgrClickOrder, OnSuperClickOrder);

        Send.RegisterMsg(SendType.UltraTimeChange, OnUltraTimeChange);
        Send.RegisterMsg(SendType.SuperMgrTimeChange, OnSuperMgrTimeChange);

        Send.RegisterMsg(SendType.SaboteurDestorySuccess, OnSaboteurDestorySuccess);
    }

    /// <summary>
    /// Must remove the same handlers that OnOpen added; any handler left registered keeps running
    /// after the panel closes.
    /// </summary>
    public void OnClose() {
        flyBonusProxy.OnClose();
        btnWait.onClick.RemoveListener(OnBtnWaitClick);
        btnWorld.onClick.RemoveListener(OnBtnWorldClick);
        btnOrder.onClick.RemoveListener(OnBtnOrderClick);
        btnPurch.onClick.RemoveListener(OnBtnPurchClick);
        btnRepair.onClick.RemoveListener(OnBtnRepairClick);

        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.UnregisterMsg(SendType.ClearSaboteur, OnClearSaboteur);
        Send.UnregisterMsg(SendType.SetStationTip, OnSetStationTip);
        Send.UnregisterMsg(SendType.RefreshRedPoint, OnRefreshRedPoint);
        Send.UnregisterMsg(SendType.WaitingInfoChange, OnWaitInfoChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.SuperMgrClickData, OnSuperClickData);
        Send.UnregisterMsg(SendType.SuperMgrClickWait, OnSuperClickWait);
        Send.UnregisterMsg(SendType.SuperMgrClickRefit, OnSuperClickRefit);
        Send.UnregisterMsg(SendType.SuperMgrClickOrder, OnSuperClickOrder);

        Send.UnregisterMsg(SendType.UltraTimeChange, OnUltraTimeChange);
        Send.UnregisterMsg(SendType.SuperMgrTimeChange, OnSuperMgrTimeChange);

        Send.UnregisterMsg(SendType.SaboteurDestorySuccess, OnSaboteurDestorySuccess);
    }

    /// <summary>
    /// The remaining time arrives as a boxed float in slot 0, and the unboxing cast throws for any
    /// other type.
    /// </summary>
    private void OnSuperMgrTimeChange(object[] _objs) {
        float time = (float)_objs[0];
        RefreshTipTime(managerTipRT, txtManagerTime, time, ref tipManagerTW);
    }

    private void OnUltraTimeChange(object[] _objs) {
        float time = (float)_objs[0];
        RefreshTipTime(ultraTipRT, txtUltraTime, time, ref tipUltraTW);
    }

    private void OnSuperClickOrder(object[] _objs) {
        Send.SendMsg(SendType.CreateAutoClickEffect, orderRT);
    }

    /// <summary>
    /// Refit auto-clicks are shown on the wait button's rect, the same as wait clicks.
    /// </summary>
    private void OnSuperClickRefit(object[] _objs) {
        Send.SendMsg(SendType.CreateAutoClickEffect, waitRT);
    }

    private void OnSuperClickWait(object[] _objs) {
        Send.SendMsg(SendType.CreateAutoClickEffect, waitRT);
    }

    /// <summary>
    /// Matches rows to the data object by reference and plays the effect on each match. If no row
    /// holds that object, nothing is sent.
    /// </summary>
    private void OnSuperClickData(object[] _objs) {
        BottomDataInfo dataInfo = (BottomDataInfo)_objs[0];
        var items = itemViewList.Where(x => x.DataInfo == dataInfo);
        foreach (var item in items) {
            Send.SendMsg(SendType.CreateAutoClickEffect, item.rt);
        }
    }

    private void OnBtnPurchClick() {
        // 打开内购
        Singleton<WindowMgr>.Instance.OpenWindow<PurchWindow>();
    }

    private void OnRefreshOrder(object[] _objs) {
        RefreshRedPoint();
    }

    private void OnBtnOrderClick() {
        Util.SetActiveExten(handOrder.gameObject, false);
        Send.SendMsg(SendType.BtnOrderClick);
    }

    /// <summary>
    /// Acts only while the repair button is hidden. The button snaps to the hidden X, is shown,
    /// then slides in. When the slide ends, the hand appears if SaboteurMgr still asks for the
    /// repair tip.
    /// </summary>
    private void OnSaboteurDestorySuccess(object[] _objs) {
        if (!btnRepair.gameObject.activeSelf) {
            if (repairTW != null) {
                repairTW.Kill();
            }

            repairRT.anchoredPosition = new Vector2(hideRightPos, repairRT.anchoredPosition.y);
            Util.SetActiveExten(btnRepair.gameObject, true);
            repairTW = repairRT.DOAnchorPosX(showRightPos, moveTime)
                .OnComplete(() => { Util.SetActiveExten(handRepair, Singleton<SaboteurMgr>.Instance.IsTipRepair); });
        }
    }

    /// <summary>
    /// Killing the previous tween first stops a show slide still in flight, so its completion
    /// callback never runs. The button is deactivated only when the slide-out ends, so it stays
    /// visible during the move.
    /// </summary>
    private void OnClearSaboteur(object[] _objs) {
        if (btnRepair.gameObject.activeSelf) {
            if (repairTW != null) {
                repairTW.Kill();
            }

            repairTW = repairRT.DOAnchorPosX(hideRightPos, moveTime)
                .OnComplete(() => { Util.SetActiveExten(btnRepair.gameObject, false); });
        }
    }

    /// <summary>
    /// The tip flag is cleared before the window opens, so a later slide-in will not bring the hand
    /// back.
    /// </summary>
    private void OnBtnRepairClick() {
        Singleton<SaboteurMgr>.Instance.IsTipRepair = false;
        Util.SetActiveExten(handRepair, false);
        Singleton<WindowMgr>.Instance.OpenWindow<RepairSaboteurWindow>();
    }

    /// <summary>
    /// Each ShowBtn call acts only when the message carries that button's own teach record, and the
    /// order button also needs order_enable. After that, all three hands are recomputed from level
    /// matching, whichever step fired. The facility hand covers the refit, manager and ultra steps.
    /// </summary>
    private void OnCanShowTeach(object[] _objs) {
        TeachInfo teachInfo = (TeachInfo)_objs[0];
        RefreshView();

        if (teachInfo == teachBottom) {
            teachBottom.SetHasTeach(true);
            ShowBottom();
        }

        ShowBtn(teachInfo, teachWait, waitRT, hideRightPos, showRightPos);
        ShowBtn(teachInfo, teachWorld, worldRT, hideRightPos, showRightPos);
        if (IsShowOrder()) {
            ShowBtn(teachInfo, teachOrder, orderRT, hideRightPos, showRightPos);
        }

        Util.SetActiveExten(fingerWorldRT.gameObject, teachWorld.IsEqualLevel());
        Util.SetActiveExten(handFacility.gameObject, teachRefit.IsEqualLevel() || IsManagerTip() || IsUltraTip());
        Util.SetActiveExten(handOrder.gameObject, teachOrder.IsEqualLevel());
    }

    /// <summary>
    /// The config flag is checked first, so with the feature disabled the teach level is never
    /// consulted. IsUltraTip follows the same pattern.
    /// </summary>
    private bool IsManagerTip() {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_enable) {
            return false;
        }

        return teachManager.IsEqualLevel();
    }

    private bool IsUltraTip() {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_enable) {
            return false;
        }

        return teachUltra.IsEqualLevel();
    }

    private void OnWaitInfoChange(object[] _objs) {
        RefreshRedPoint();
    }

    private void OnSetStationTip(object[] _objs) {
        if (fingerWorldRT == null) {
            return;
        }

        // Slot 0 must hold a bool, which sets the world finger's visibility directly.
        fingerWorldRT.gameObject.SetActive((bool)_objs[0]);
    }

    private void OnGradeChange(object[] _objs) {
        RefreshRedPoint();
    }

    private void OnRefreshRedPoint(object[] _objs) {
        RefreshRedPoint();
    }

    /// <summary>
    /// While the bottom teach step is unfinished and the teach index is 1, any bottom data change
    /// advances the teach sequence before the rows are redrawn.
    /// </summary>
    private void OnBottomDataChange(object[] _objs) {
        if (!teachBottom.HasTeach()) {
            if (Singleton<TeachMgr>.Instance.TeachIndex == 1) {
                Send.SendMsg(SendType.NexTeach);
            }
        }

        RefreshView();
    }

    /// <summary>
    /// Rows are rebound here rather than only redrawn, so they pick up whatever GetCurDatas returns
    /// after the change.
    /// </summary>
    private void OnStationChange(object[] _objs) {
        RefreshList();
        RefreshRedPoint();
    }

    private void OnGoldChange(object[] _objs) {
        RefreshView();
        RefreshRedPoint();
    }

    private bool IsShowOrder() {
        return Singleton<JsonMgr>.Instance.CurJsonInfo.order_enable;
    }

    /// <summary>
    /// Binds rows in the fixed order speed, price, car. BOTTOM_DATA_COUNT drives the loop, so it
    /// must not exceed the three entries in dataList or the indexing throws. Existing views are
    /// reused by position, and missing ones are cloned from the prefab under content. For example,
    /// with a count of 3 and 5 existing views, views 3 and 4 are cleared and hidden. Non-car rows
    /// become visible only through ShowBottom, which runs here once the bottom teach step is done.
    /// </summary>
    private void RefreshList() {
        int itemCount = BottomDataMgr.BOTTOM_DATA_COUNT;
        BottomDatas datas = Singleton<BottomDataMgr>.Instance.GetCurDatas();
        List<BottomDataInfo> dataList = new List<BottomDataInfo> {
            datas.speedData,
            datas.priceData,
            datas.carData,
        };

        for (int i = 0; i < itemCount; i++) {
            BottomDataInfo itemData = dataList[i];
            BottomDataItemView itemView = null;
            if (itemViewList.Count > i) {
                itemView = itemViewList[i];
            } else {
                itemView = new BottomDataItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemView);
            }

            itemView.SetData(itemData);
        }

        for (int i = itemCount; i < itemViewList.Count; i++) {
            itemViewList[i].ClearData();
        }

        if (teachBottom.HasTeach()) {
            ShowBottom();
        }
    }

    /// <summary>
    /// Redraws each row from the data it already holds, without rebinding. Gold and teach changes
    /// use this because the bound objects stay the same.
    /// </summary>
    private void RefreshView() {
        foreach (var viewItem in itemViewList) {
            viewItem.Refresh();
        }
    }

    private void OnBtnWorldClick() {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        fingerWorldRT.gameObject.SetActive(false);
        Send.SendMsg(SendType.ClickStation);
        Singleton<WindowMgr>.Instance.OpenWindow<StationWindow>();
    }

    private void OnBtnWaitClick() {
        Util.SetActiveExten(handFacility.gameObject, false);
        Singleton<WindowMgr>.Instance.OpenWindow<FacilitiesWindow>();
    }

    /// <summary>
    /// The wait button's dot combines three checks for the current world: waiting upgrade, refit
    /// unlock and refit upgrade. Each dot is set on or off on every call, so a stale dot clears as
    /// soon as its condition no longer holds.
    /// </summary>
    private void RefreshRedPoint() {
        int stationID = Singleton<WorldMgr>.Instance.WorldID;
        bool refitCanUnlock = Singleton<RefitMgr>.Instance.IsCanUnlock(stationID);
        bool refitCanUpgrade = Singleton<RefitMgr>.Instance.IsCanUpgrade(stationID);
        bool stationCanUnlock = Singleton<WorldMgr>.Instance.IsCanUnlock();
        bool waitCanUpgrade = Singleton<WaitingMgr>.Instance.IsCanUpgrade(stationID);
        bool isNewOrder = Singleton<OrderMgr>.Instance.IsNewOrder();
        imgWaitNew.gameObject.SetActive(waitCanUpgrade || refitCanUnlock || refitCanUpgrade);
        imgOrderNew.gameObject.SetActive(isNewOrder);
        imgStationNew.gameObject.SetActive(stationCanUnlock);
    }

    private void ShowBottom() {
        foreach (var itemView in itemViewList) {
            itemView.ShowActive();
        }
    }

    /// <summary>
    /// On open, button visibility follows saved teach completion. The order button also needs
    /// order_enable in the current config and is forced hidden without it.
    /// </summary>
    private void RefreshBtn() {
        Util.SetActiveExten(btnRepair.gameObject, Singleton<SaboteurMgr>.Instance.IsDestory());
        Util.SetActiveExten(btnWait.gameObject, teachWait.HasTeach());
        Util.SetActiveExten(btnWorld.gameObject, teachWorld.HasTeach());
        if (IsShowOrder()) {
            Util.SetActiveExten(btnOrder.gameObject, teachOrder.HasTeach());
        } else {
            Util.SetActiveExten(btnOrder.gameObject, false);
        }
    }

    /// <summary>
    /// A time at or below zero slides the tip out over 0.25 seconds and deactivates it at the end.
    /// A positive time slides the tip in only if it was hidden, then writes the formatted time. The
    /// tween is passed by ref so the caller's field always holds the newest tween for the next call
    /// to kill. For example, times 5, 4, 0 show the tip once, update its text at 4, then slide it
    /// out.
    /// </summary>
    private void RefreshTipTime(RectTransform rt, Text txt, float time, ref Tweener tipTW) {
        float overTime = 0.25f;
        if (time <= 0) {
            if (tipTW != null) {
                tipTW.Kill();
            }

            if (rt.gameObject.activeSelf) {
                tipTW = rt.DOAnchorPosX(tipHideX, overTime).OnComplete(() => {
                    Util.SetActiveExten(rt.gameObject, false);
                });
            }
        } else {
            if (!rt.gameObject.activeSelf) {
                if (tipTW != null) {
                    tipTW.Kill();
                }

                Util.SetPosX(rt, tipHideX);
                Util.SetActiveExten(rt.gameObject, true);
                tipTW = rt.DOAnchorPosX(tipShowX, overTime);
            }

            string txtLabel = ToolMgr.FormatTime(time, "");
            if (txt.text != txtLabel) {
                txt.text = txtLabel;
            }
        }
    }

    /// <summary>
    /// Acts only when showInfo is this button's own teach record. It marks the step done, snaps the
    /// rect to hidePos, tweens it to showPos over moveTime, then sends NexTeach to move the teach
    /// sequence on. This tween is not stored, so nothing can kill it later.
    /// </summary>
    private void ShowBtn(TeachInfo showInfo, TeachInfo _teachInfo, RectTransform rt, float hidePos, float showPos) {
        if (showInfo != _teachInfo) {
            return;
        }

        _teachInfo.SetHasTeach(true);
        rt.gameObject.SetActive(true);
        rt.anchoredPosition = new Vector2(hidePos, rt.anchoredPosition.y);
        rt.DOAnchorPosX(showPos, moveTime);
        Send.SendMsg(SendType.NexTeach);
    }
}
