/*
 * Builds a FacilityInfo for every cached facility reference. On each JsonFinish message it
 * refreshes them all, so visibility flags are reread after config loading. Init fills the list and
 * then registers the handler; Clear only unregisters it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacilityMgr : Singleton<FacilityMgr>
{
    public List<FacilityInfo> facilityInfoList = new List<FacilityInfo>();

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
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
    }

    void OnJsonFinish(object[] _objs)
    {
        foreach (var item in facilityInfoList)
        {
            item.Refresh();
        }
    }

    void InitList()
    {
        // Clearing first keeps repeated Init calls from adding duplicate entries.
        facilityInfoList.Clear();
        foreach (var item in RefFacility.cacheMap.Values)
        {
            facilityInfoList.Add(new FacilityInfo(item));

        }
    }
}
