/*
 * Keeps one EarnInfo per world, keyed 0 to WorldCount - 1, and routes AddEarn messages to the
 * entry that matches the car's WorldID. Init must run before any message arrives so the dictionary
 * is filled; Clear only unregisters the handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarnMgr : Singleton<EarnMgr>
{
    public Dictionary<int, EarnInfo> earnInfoDic = new Dictionary<int, EarnInfo>();
    public void Init()
    {
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.AddEarn, OnAddEarn);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.AddEarn, OnAddEarn);
    }

    private void OnAddEarn(object[] _objs)
    {
        OnAddEarn((CarInfo)_objs[0]);
    }

    public void InitList()
    {
        earnInfoDic.Clear();

        int worldCount = Singleton<WorldMgr>.Instance.WorldCount();
        for (int i = 0; i < worldCount; i++)
        {
            earnInfoDic[i] = new EarnInfo(i);
        }
    }


    /// <summary>
    /// The dictionary indexer throws if the car's WorldID was not added by InitList.
    /// </summary>
    public void OnAddEarn(CarInfo _carInfo)
    {
        earnInfoDic[_carInfo.WorldID].AddEarn(_carInfo);
    }

    public BigNumber GetTimesEarn(int stationID)
    {
        // An unknown station ID returns a default-constructed BigNumber instead of failing.
        var earn = new BigNumber();
        if (earnInfoDic.ContainsKey(stationID))
        {
            earn = earnInfoDic[stationID].GetBaseEarn();
        }

        return earn;

    }
}
