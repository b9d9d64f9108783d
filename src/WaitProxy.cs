/*
 * Facility page that shows three upgrade rows for the current world: capacity, queue and
 * customers. Init takes the hidden row template. OnOpen fills the rows and listens for gold,
 * waiting-info and world changes until OnClose removes the same handlers. A world change rebinds
 * the rows to new data, while the other two messages only refresh what the rows already hold.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 设施窗口的车站页：当前世界的三项等待区升级（容量、队列、客流），行的显示与购买同 WaitingWindow。
/// </summary>
public class WaitProxy : FacilityProxy
{
    private RectTransform transListParent;
    private GameObject itemPrefab;

    private List<WaitItemView> itemViewList = new List<WaitItemView>();

    public override void Init()
    {
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "content");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "content/wait").gameObject;
        // The template stays hidden under content and is only copied, so it never shows up as a
        // row itself.
        itemPrefab.SetActive(false);
    }

    public override void OnOpen()
    {
        RefreshList();

        Send.RegisterMsg(SendType.GoldChange, OnValueChange);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.WaitingInfoChange, OnValueChange);
    }

    public override void OnClose()
    {
        Send.UnregisterMsg(SendType.GoldChange, OnValueChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.WaitingInfoChange, OnValueChange);
    }

    // Gold or a level changed: prices and values are refreshed.
    private void OnValueChange(params object[] _objs)
    {
        Refresh();
    }

    private void OnWorldChange(params object[] _objs)
    {
        RefreshList();
    }

    // Rows are made once from the template and refilled with the current world's data.
    private void RefreshList()
    {
        var waitData = Singleton<WaitingMgr>.Instance.GetCurWaitData();
        List<WaitingInfo> waitInfoList = new List<WaitingInfo> { waitData.capacityInfo, waitData.QueueInfo, waitData.customersInfo };
        for (int i = 0; i < waitInfoList.Count; i++)
        {
            // Once three rows exist, a world change adds none and only rebinds them.
            if (itemViewList.Count <= i)
            {
                itemViewList.Add(new WaitItemView(Instantiate(itemPrefab, transListParent, false)));
            }
            itemViewList[i].SetData(waitInfoList[i]);
        }
    }

    private void Refresh()
    {
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }
}
