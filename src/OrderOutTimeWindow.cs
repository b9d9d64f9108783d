/*
 * Popup for an order that ran past its deadline: it shows the order's chest and task list, and it
 * offers extra time for an ad, cancelling the order, or just closing. OnOpen locks the add-time
 * button and fills the view from OrderMgr. Update then unlocks or locks that button as a rewarded
 * ad becomes ready or not. The ad callback closes and sends AddOrderTime, cancel closes and sends
 * CancelOrder, and close sends nothing. Task rows are kept in itemProxyList and reused across
 * openings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderOutTimeWindow : BaseWindowWrapper<OrderOutTimeWindow>
{
    Button btnClose;
    Button btnAddTime;
    Button btnCancel;
    Image imgChest;
    Animator scaleAnimator;

    OrderTaskInfo taskInfo;

    List<OrderTaskItemView> itemProxyList = new List<OrderTaskItemView>();

    GameObject itemPrefab;
    RectTransform transListParent;

    Text txtTip;
    Text txtAddTime;

    protected override void InitCtrl()
    {
        txtTip = Util.GetChildControl<Text>(this.gameObject, "Root/information/addTime/txtTip");
        txtAddTime = Util.GetChildControl<Text>(this.gameObject, "Root/information/addTime/txtTime");
        btnClose = Util.GetChildControl<Button>(this.gameObject, "Root/btnClose");
        btnAddTime = Util.GetChildControl<Button>(this.gameObject, "Root/btn/btnAddTime");
        btnCancel = Util.GetChildControl<Button>(this.gameObject, "Root/btn/btnCancel");
        imgChest = Util.GetChildControl<Image>(this.gameObject, "Root/information/reward/imgChest");
        scaleAnimator = Util.GetChildControl<Animator>(this.gameObject, "Root/btn/btnAddTime");
        transListParent = Util.GetChildControl<RectTransform>(this.gameObject, "Root/information/mission");
        itemPrefab = Util.GetChildControl<RectTransform>(this.gameObject, "Root/information/mission/count").gameObject;
        // The template row stays hidden; RefreshList makes the visible rows as copies of it.
        itemPrefab.gameObject.SetActive(false);

        txtTip.text = RefLanguage.GetValue("You missed the deadline for this order.") + "\n" + RefLanguage.GetValue("Do you want some extra time?");
        // A fixed label; this class passes no amount with AddOrderTime.
        txtAddTime.text = 60 + RefLanguage.GetValue("min");
    }

    protected override void OnOpen()
    {
        // Starts locked, so the first Update unlocks the button only if an ad is ready.
        SetActive(false);
        Refresh();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void Update()
    {
        if (Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            if (!btnAddTime.enabled)
            {
                SetActive(true);
            }
        }
        else
        {
            if (btnAddTime.enabled)
            {
                SetActive(false);
            }
        }
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnCancel.onClick.AddListener(OnBtnCancelClick);
        btnAddTime.onClick.AddListener(OnBtnAddTimeClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnCancel.onClick.RemoveListener(OnBtnCancelClick);
        btnAddTime.onClick.RemoveListener(OnBtnAddTimeClick);
    }

    private void OnBtnAddTimeClick()
    {
        // Reward is passed as the ad callback; it closes the window and asks for more time.
        Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", Reward);
    }

    private void OnBtnCancelClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<OrderOutTimeWindow>();
        Send.SendMsg(SendType.CancelOrder);
    }

    private void OnBtnCloseClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<OrderOutTimeWindow>();
    }

    private void Refresh()
    {
        var info = Singleton<OrderMgr>.Instance.CurOrderShowInfo;
        // On null, it logs and returns before the chest and the list are set, so both keep
        // whatever they showed before.
        if(info == null)
        {
            Debug.LogError("out time info is null!");
            return;
        }

        // The chest sprite name comes from the order type.
        ToolMgr.SetSprite(imgChest, Singleton<OrderMgr>.Instance.GetOrderChestName(info.CurOrderType), "UI");

        RefreshList();
    }

    private void Reward()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<OrderOutTimeWindow>();
        Send.SendMsg(SendType.AddOrderTime);
    }

    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnAddTime.enabled = isReady;
        ToolMgr.SetSprite(btnAddTime.image, isReady ? "btnCollect" : "btnCollectLock", "UI");
        scaleAnimator.SetBool("HasAD", isReady);
    }

    private void RefreshList()
    {
        // The task list is read from CurOrderInfo, not from the CurOrderShowInfo checked in
        // Refresh.
        var _listLen = Singleton<OrderMgr>.Instance.CurOrderInfo.taskInfoList.Count;
        for(int i = 0; i < _listLen; i++)
        {
            var _taskInfo = Singleton<OrderMgr>.Instance.CurOrderInfo.taskInfoList[i];
            OrderTaskItemView _proxy = null;
            // The row at the same index is reused, and a new one is made only when the list is
            // shorter, so itemProxyList only grows.
            if(itemProxyList.Count > i)
            {
                _proxy = itemProxyList[i];
            }
            else
            {
                // Instantiated under the list parent with worldPositionStays false, so the copy
                // keeps the template's local layout.
                _proxy = new OrderTaskItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemProxyList.Add(_proxy);
            }

            _proxy.SetData(_taskInfo);
        }

        // Rows beyond the current task count are cleared rather than destroyed; for example, three
        // rows with two tasks fill rows 0 and 1 and clear row 2.
        for (int i = _listLen; i < itemProxyList.Count; i++)
        {
            itemProxyList[i].ClearData();
        }
    }
}
