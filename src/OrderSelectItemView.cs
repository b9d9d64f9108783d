/*
 * Shows one selectable order card. The constructor binds the card's widgets and hides its task
 * template. SetData fills in the time, the chest icon and the task slots from an OrderShowInfo,
 * and ClearData hides the card and its slots. Task slots are clones of the template kept in
 * itemProxyList, reused across SetData calls and padded to at least three. Pressing the upgrade
 * button sends the bound order as SelectOrder and closes OrderSelectWindow, so SetData must have
 * stored an order first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 订单选择item视图
/// </summary>
public class OrderSelectItemView
{
    GameObject itemGO;
    /// <summary>
    /// Hidden template for the task slots; each clone is parented under taskRootRT.
    /// </summary>
    GameObject taskGO;
    RectTransform taskRootRT;
    /// <summary>
    /// The order bound by SetData; ClearData sets it back to null, after which an upgrade click
    /// only logs.
    /// </summary>
    OrderShowInfo orderShowInfo;

    //消耗时间
    Text txtTime;
    //消耗数量
    Text txtNum;
    //升级按钮
    Button btnUpgrade;
    //图标
    Image imgChest;
    //任务
    List<OrderTeaskItemView> itemProxyList = new List<OrderTeaskItemView>();

    public OrderSelectItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        txtTime = Util.GetChildControl<Text>(itemGO, "txtTime");
        txtNum = Util.GetChildControl<Text>(itemGO, "txtNum");
        btnUpgrade = Util.GetChildControl<Button>(itemGO, "btnUpgrade");
        imgChest = Util.GetChildControl<Image>(itemGO, "btnUpgrade/imgChest");

        taskRootRT = Util.GetChildControl<RectTransform>(itemGO, "taskRoot");
        taskGO = Util.GetChildControl<RectTransform>(itemGO, "taskRoot/task").gameObject;
        btnUpgrade.onClick.AddListener(OnBtnUpgradeClick);

        // The template stays hidden, so Instantiate copies it inactive, and
        // OrderTeaskItemView.SetData activates each clone.
        Util.SetActiveExten(taskGO, false);
    }

    /// <summary>
    /// 设置订单信息
    /// </summary>
    /// <param name="_orderShowInfo"></param>
    public void SetData(OrderShowInfo _orderShowInfo)
    {
        // On null, the previous order, texts and slots stay as they were, and the card's
        // visibility does not change.
        if (_orderShowInfo == null)
        {
            Debug.LogError("OrderShowInfo is null!");
            return;
        }
        orderShowInfo = _orderShowInfo;
        txtTime.text = ToolMgr.Format3LengthTime(orderShowInfo.GetOrderTime());
        ToolMgr.SetSprite(imgChest, OrderMgr.Instance.GetOrderChestName(orderShowInfo.CurOrderType), "UI");
        RefreshList();
        itemGO.SetActive(true);
    }

    public void ClearData()
    {
        orderShowInfo = null;
        foreach (var item in itemProxyList)
        {
            item.ClearData();
        }
        itemGO.SetActive(false);
    }

    void RefreshList()
    {
        List<OrderTaskData> orderTaskDatas = new List<OrderTaskData>();
        // Pairs taskKey[n] with taskValue[n], so taskValue needs at least as many entries as
        // taskKey.
        for (int n = 0; n < orderShowInfo.taskKey.Count; n++)
        {
            OrderTaskData orderTaskData = new OrderTaskData();
            orderTaskData.worldID = orderShowInfo.taskKey[n];
            orderTaskData.num = new BigNumber(orderShowInfo.taskValue[n]);
            orderTaskDatas.Add(orderTaskData);
        }
        // Pads to three entries with nulls, which the slots show as "-" placeholders. For example,
        // 2 tasks give count 1, so one null is appended and three slots are filled. With more than
        // three tasks count is negative and nothing is added.
        int count = 3 - orderTaskDatas.Count;
        if (count > 0)
        {
            for (int n = count - 1; n >= 0; --n)
            {
                orderTaskDatas.Add(null);
            }
        }
        for (int n = 0; n < orderTaskDatas.Count; ++n)
        {
            OrderTeaskItemView itemProxy = null;
            // Reuses the slot at this index when one exists, otherwise clones a new one, so the
            // slot list only grows.
            if (itemProxyList.Count > n)
            {
                itemProxy = itemProxyList[n];
            }
            else
            {
                itemProxy = new OrderTeaskItemView(GameObject.Instantiate(taskGO, taskRootRT, false));
                itemProxyList.Add(itemProxy);
            }
            itemProxy.SetData(orderTaskDatas[n]);
        }
        // Hides slots left over from an earlier order that had more entries.
        for (int n = orderTaskDatas.Count; n < itemProxyList.Count; ++n)
        {
            itemProxyList[n].ClearData();
        }
    }

    void OnBtnUpgradeClick()
    {
        if (orderShowInfo == null)
        {
            Debug.LogError("orderShowInfo is null!");
            return;
        }
        // The message is sent before the window closes.
        Send.SendMsg(SendType.SelectOrder, orderShowInfo);
        WindowMgr.Instance.CloseWindow<OrderSelectWindow>();
    }
}
