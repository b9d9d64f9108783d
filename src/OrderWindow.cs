/*
 * Shows the current order from OrderMgr: the chest icon, the time-left text and fill bar, and one
 * OrderTaskItemView per task in CurOrderInfo.taskInfoList. Refresh redraws everything on open and
 * on RefreshOrder. OrderTaskCountChange redraws only the task rows, and OrderTimeChange updates
 * only the time display. When RefreshOrder finds the order Done, or a time change reports OutTime
 * with no time left, this window closes and opens the reward or out-of-time window instead. Task
 * rows are clones of a hidden template, reused by index and hidden when surplus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//订单界面
public class OrderWindow : BaseWindowWrapper<OrderWindow>
{
    //宝箱图片
    private Image imgChest;
    //时间进度
    private Image imgFillTime;
    //时间显示
    private Text txtTime;
    //关闭
    private Button btnClose;
    //数据
    OrderTaskInfo taskInfo;
    //列表
    GameObject itemPrefab;
    RectTransform transListParent;
    /// <summary>
    /// Row views reused across refreshes; the list only grows.
    /// </summary>
    List<OrderTaskItemView> itemProxyList = new List<OrderTaskItemView>();
    protected override void InitCtrl()
    {
        imgChest = Util.GetChildControl<Image>(gameObject, "Root/information/imgChest");
        imgFillTime = Util.GetChildControl<Image>(gameObject, "Root/information/time/imgFillTime");
        txtTime = Util.GetChildControl<Text>(gameObject, "Root/information/time/txtTime");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");

        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/information/mission");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/information/mission/count").gameObject;
        // The template stays hidden, and OrderTaskItemView.SetData activates each clone.
        itemPrefab.gameObject.SetActive(false);

    }


    protected override void OnOpen()
    {
        Refresh();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);

        Send.RegisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.RegisterMsg(SendType.OrderTimeChange, OnOrderTimeChange);
        Send.RegisterMsg(SendType.OrderTaskCountChange, OnTaskCountChange);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.UnregisterMsg(SendType.OrderTimeChange, OnOrderTimeChange);
        Send.UnregisterMsg(SendType.OrderTaskCountChange, OnTaskCountChange);
    }

    void OnRefreshOrder(params object[] _objs)
    {
        // Done swaps to the reward window; any other state just redraws this one.
        if (OrderMgr.Instance.CurOrderShowInfo.CurOrderState == OrderState.Done)
        {
            // Closes this window before opening the next, so only the reward window remains.
            WindowMgr.Instance.CloseWindow<OrderWindow>();
            WindowMgr.Instance.OpenWindow<OrderGetRewardWindow>();
        }
        else
        {
            Refresh();
        }
    }

    void OnTaskCountChange(params object[] _objs)
    {
        RefreshList();
    }

    void OnOrderTimeChange(params object[] _objs)
    {
        // The payload must be a boxed float followed by an OrderState; unboxing to any other type
        // throws InvalidCastException.
        float rmTime = (float)_objs[0];
        OrderState orderState = (OrderState)_objs[1];
        txtTime.text = RefLanguage.GetValue("Time left") + ": " + ToolMgr.Format3LengthTime(rmTime);
        imgFillTime.fillAmount = OrderMgr.Instance.GetOrderTimeProgress();
        // Both conditions are required: zero time with any other state only updates the display.
        if (rmTime <= 0 && orderState == OrderState.OutTime)
        {
            WindowMgr.Instance.CloseWindow<OrderWindow>();
            WindowMgr.Instance.OpenWindow<OrderOutTimeWindow>();
        }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    void OnBtnCloseClick()
    {
        WindowMgr.Instance.CloseWindow<OrderWindow>();
    }

    void Refresh()
    {
        OrderShowInfo orderShowInfo = OrderMgr.Instance.CurOrderShowInfo;
        ToolMgr.SetSprite(imgChest, OrderMgr.Instance.GetOrderChestName(orderShowInfo.CurOrderType), "UI");
        imgFillTime.fillAmount = OrderMgr.Instance.GetOrderTimeProgress();
        // Uses OrderMgr.OrderTime here, while time-change messages supply their own remaining
        // time.
        txtTime.text = RefLanguage.GetValue("Time left") + ": " + ToolMgr.Format3LengthTime(OrderMgr.Instance.OrderTime);
        RefreshList();
    }

    void RefreshList()
    {
        // The count is read once here, and the loop below hides rows past it.
        int taskCount = OrderMgr.Instance.CurOrderInfo.taskInfoList.Count;
        for (int n = 0; n < taskCount; n++)
        {
            OrderTaskInfo orderTaskInfo = OrderMgr.Instance.CurOrderInfo.taskInfoList[n];
            OrderTaskItemView itemProxy = null;
            if (itemProxyList.Count > n)
            {
                itemProxy = itemProxyList[n];
            }
            else
            {
                itemProxy = new OrderTaskItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemProxyList.Add(itemProxy);
            }
            itemProxy.SetData(orderTaskInfo);
        }

        //隐藏多余的
        for (int n = taskCount; n < itemProxyList.Count; n++)
        {
            itemProxyList[n].ClearData();
        }
    }
}

public class OrderTaskItemView
{
    GameObject itemGO;
    Image imgFill;  //进度
    Image imgWorld;
    Text txtCount;
    /// <summary>
    /// The task shown by this row; Refresh reads its progress and text from it.
    /// </summary>
    OrderTaskInfo taskInfo;

    public OrderTaskItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        imgFill = Util.GetChildControl<Image>(itemGO, "imgFill");
        imgWorld = Util.GetChildControl<Image>(itemGO, "imgWorld");
        txtCount = Util.GetChildControl<Text>(itemGO, "txtCount");
    }

    public void SetData(OrderTaskInfo _taskInfo)
    {
        taskInfo = _taskInfo;
        // With null, nothing is drawn and the row's active state stays as it was.
        if (taskInfo == null)
        {
            return;
        }
        ToolMgr.SetSprite(imgWorld, WorldMgr.Instance.GetIconName(taskInfo.WorldID), "UI");
        Refresh();
        itemGO.SetActive(true);
    }

    public void ClearData()
    {
        taskInfo = null;
        itemGO.SetActive(false);
    }

    void Refresh()
    {
        if (taskInfo == null)
        {
            return;
        }
        // GetProgress feeds fillAmount, which Unity clamps to the range 0 to 1.
        imgFill.fillAmount = taskInfo.GetProgress();
        txtCount.text = taskInfo.GetDes();
    }
}
