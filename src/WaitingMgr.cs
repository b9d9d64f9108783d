/*
 * Holds, for each world index, a WaitData bundle of three upgrade records: capacity, queue and
 * customers, built by the factories at Init. It answers whether the current or a given world can
 * still be upgraded. Init reads the wait tutorial before building the list. AutoRunData needs that
 * tutorial and tries all three upgrades for the current world once its level is reached. Station
 * clicks open the facilities window.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class WaitingMgr : Singleton<WaitingMgr>
{
    public const int WAIT_DATA_COUNT = 3; // 等待数据数量
    Dictionary<int, WaitData> datasDic = new Dictionary<int, WaitData>();
    float curMoreGameTime;
    public void Init()
    {
        teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo((int)TeachType.wait);
        InitList();//创建等待区域的多个信息
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }
    bool isOpen;
    public void StartBattle()
    {
    }
    public void Update()
    {
        // The timer grows until it reaches more_game_frequency and then stops; nothing in this
        // class resets it.
        if (curMoreGameTime < Singleton<JsonMgr>.Instance.CurJsonInfo.more_game_frequency)
        {
            curMoreGameTime += Time.deltaTime;
        }
    }
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.OpenWaitWin, OnOpenWaitWin);
        Send.RegisterMsg(SendType.CloseWaitWin, OnCloseWaitWin);
        Send.RegisterMsg(SendType.OnWaitStationClick, OnWaitStationClick);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.OpenWaitWin, OnOpenWaitWin);
        Send.UnregisterMsg(SendType.CloseWaitWin, OnCloseWaitWin);
        Send.UnregisterMsg(SendType.OnWaitStationClick, OnWaitStationClick);
    }
    void OnOpenWaitWin(object[] _objs)
    {
    }

    void OnCloseWaitWin(object[] _objs)
    {
    }
    void OnWaitStationClick(object[] _objs)
    {
        Singleton<WindowMgr>.Instance.OpenWindow<FacilitiesWindow>();
    }
    void InitList()
    {
        for (int i = 0; i < Singleton<WorldMgr>.Instance.WorldCount(); i++)
        {
            WaitData data = new WaitData();
            // Each loop index serves as both the record's station id and the dictionary key, so
            // the keys run from 0 to WorldCount - 1.
            data.capacityInfo = new CapacityInfoFactory().CreateWaitingInfo(i);
            //队列数量是上限
            data.QueueInfo = new VIPInfoFactory().CreateWaitingInfo(i);
            data.customersInfo = new CustomersInfoFactory().CreateWaitingInfo(i);
            datasDic[i] = data;
        }
    }
    public WaitData GetWaitData(int stationID)
    {
        // An unknown id returns a new WaitData rather than null.
        WaitData data = new WaitData();
        if (datasDic.ContainsKey(stationID))
        {
            data = datasDic[stationID];
        }
        return data;
    }
    // 当前车站信息
    public WaitData GetCurWaitData()
    {
        return GetWaitData(Singleton<WorldMgr>.Instance.WorldID);
    }
    public bool CanUpgrade()
    {
        bool result = false;
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        WaitData data;
        if (!datasDic.ContainsKey(worldID))
        {
            return result;
        }
        data = datasDic[worldID];
        List<WaitingInfo> list = new List<WaitingInfo>();
        list.Add(data.customersInfo);
        list.Add(data.capacityInfo);
        list.Add(data.QueueInfo);

        // The first upgradeable record ends the loop. Records are checked in the order customers,
        // capacity, queue, which gives the same answer as IsCanUpgrade.
        foreach (var item in list.Where(x => x.CanUpgrade()))
        {
            result = true;
            break;
        }
        return result;
    }
    public bool IsCanUpgrade(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            WaitData data = datasDic[worldID];
            if (data.customersInfo.CanUpgrade() || data.capacityInfo.CanUpgrade() || data.QueueInfo.CanUpgrade())
            {
                return true;
            }
        }
        return false;
    }
    public bool IsNotMaxUpgrade(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            WaitData data = datasDic[worldID];
            // True when any one of the three upgrades is below its maximum.
            if (!data.capacityInfo.IsMax() || !data.QueueInfo.IsMax() || !data.customersInfo.IsMax())
            {
                return true;
            }
        }
        return false;
    }
    TeachInfo teachInfo;
    public void AutoRunData()
    {
        // teachInfo is set in Init, so this must not run before Init.
        if (!teachInfo.IsEnoughLevel()) return;

        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        if (!datasDic.ContainsKey(worldID))
        {
            Debug.LogError(string.Format("WaitDataDic not contains key {0}", worldID));
            return;
        }
        WaitData data = datasDic[worldID];
        // All three records are tried in the order customers, capacity, queue, each with the auto
        // flag set.
        data.customersInfo.TryUpgrade(true);
        data.capacityInfo.TryUpgrade(true);
        data.QueueInfo.TryUpgrade(true);
    }
}
