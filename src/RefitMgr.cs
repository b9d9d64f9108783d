/*
 * Keeps one list of RefitInfo per world, with an entry for every RefRefit record, and answers
 * queries over these lists. It reports levels, a sorted order, and whether any entry can be
 * bought, can be shown for super upgrade, or is below max. Grade, world and refit-info messages
 * refresh the entries and, where the tip may change, re-check it for the current world.
 * AutoRunData upgrades every refit of the current world once the tutorial step allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RefitMgr : Singleton<RefitMgr>
{
    public const float TIP_ANIM_TIME = 0.75f;

    //int stationID, List<RefitInfo> list
    Dictionary<int, List<RefitInfo>> refitInfoDic = new Dictionary<int, List<RefitInfo>>();

    private TeachInfo teachInfo;

    #region init
    public void Init()
    {
        // The refit tutorial step gates AutoRunData; Init must run after TeachMgr can serve it.
        teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_REFIT);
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
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);

    }
    private void OnStationChange(params object[] _objs)
    {
        // Clears the tip first; CheckTip raises it again only if the new world has a refit that
        // can be tipped.
        Send.SendMsg(SendType.SetRefitTip,false);
        CheckTip();
    }
    private void OnRefitInfoChange(params object[] _objs)
    {
        Refresh();
    }
    private void OnGradeChange(params object[] _objs)
    {
        Refresh();
        CheckTip();
    }
    #endregion

    private void InitList()
    {
        refitInfoDic.Clear();
        // Keys run from 0 to WorldCount − 1, matching the child indexes that RefitViews uses. The
        // index is each record's position in the iteration of cacheMap.
        int count = Singleton<WorldMgr>.Instance.WorldCount();
        for (int i = 0; i < count; i++)
        {
            List<RefitInfo> list = new List<RefitInfo>();
            int index = 0;
            foreach (var item in RefRefit.cacheMap.Values)
            {
                list.Add(new RefitInfo(item, i, index));
                index++;
            }
            refitInfoDic[i] = list;
        }
    }

    private void Refresh()
    {
        foreach (var item in refitInfoDic)
        {
            foreach (var refit in item.Value)
            {
                refit.Refresh();
            }
        }
    }

    //Data
    public List<RefitInfo> GetRefitInfoList(int stationID)
    {
        List<RefitInfo> result = new List<RefitInfo>();
        if (refitInfoDic.ContainsKey(stationID))
        {
            result = refitInfoDic[stationID];
        }
        return result;
    }

    public List<RefitInfo> GetSortRefitInfoList(int stationID)
    {
        List<RefitInfo> result = new List<RefitInfo>();
        if (refitInfoDic.ContainsKey(stationID))
        {
            result = refitInfoDic[stationID];
            // Sorts the stored list in place, so later GetRefitInfoList calls see this order too.
            result.Sort(Comparer);
        }
        return result;
    }

    public int GetRefitLevel(int stationID,RefitType _refitType)
    {
        int curLevel = 0;
        var infoList = GetRefitInfoList(stationID);
        // If several entries share the type, the level of the last one is returned; the result is
        // 0 when none match.
        foreach (var info in infoList.Where(x => x.refRefit.RefitType == _refitType))
        {
            curLevel = info.CurLevel;
        }
        return curLevel;
    }

    /// <summary>
    /// Puts non-max refits before max ones, then lower unlock levels first, then lower RefitIDs.
    /// For example, two non-max refits at unlock level 3 with IDs 5 and 2 put ID 2 first.
    /// </summary>
    public int Comparer(RefitInfo x, RefitInfo y)
    {
        if (x.IsMax() && !y.IsMax())
        {
            return 1;
        }
        if (!x.IsMax() && y.IsMax())
        {
            return -1;
        }
        if (x.GetUnlockLevel() > y.GetUnlockLevel())
        {
            return 1;
        }
        else if (x.GetUnlockLevel() == y.GetUnlockLevel())
        {
            if (x.refRefit.RefitID < y.refRefit.RefitID)
            {
                return -1;
            }
            else if (x.refRefit.RefitID == y.refRefit.RefitID)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return -1;
        }
    }

    public bool IsCanUnlock(int worldID)
    {
        var refits = GetRefitInfoList(worldID);
        // Returns true as soon as one entry can be bought; an unknown world gives an empty list
        // and false.
        var list = refits.Where(x => x.CanBuy());
        foreach (var item in list)
        {
            return true;
        }
        return false;
    }

    public bool IsCanUpgrade(int worldID)
    {
        var refits = GetRefitInfoList(worldID);
        var list = refits.Where(x => x.IsShowSuperUpgrade());
        foreach (var item in list)
        {
            return true;
        }
        return false;
    }

    public bool IsNotMaxUpgrade(int worldID)
    {
        var refits = GetRefitInfoList(worldID);
        var list = refits.Where(x => !x.IsMax());
        foreach (var item in list)
        {
            return true;
        }
        return false;
    }

    public bool IsSuperSpeedUp(int worldID)
    {
        var refits = GetRefitInfoList(worldID);
        var list = refits.Where(x => x.refRefit.RefitType == RefitType.SpeedUp);
        foreach (var item in list)
        {
            // Only the first SpeedUp entry in list order is checked.
            return item.IsSuperRefit;
        }
        return false;
    }

    public void CheckTip()
    {
        int worldId = Singleton<WorldMgr>.Instance.WorldID;
        var refits = GetRefitInfoList(worldId);
        var list = refits.Where(x => x.CanTip());
        foreach (var item in list)
        {
            // Each tip-eligible refit has its flag cleared and sends SetRefitTip true, so the
            // message repeats once for each such refit.
            item.IsTip = false;
            Send.SendMsg(SendType.SetRefitTip, true);
        }
    }
    /// <summary>
    /// 新手期自动升级
    /// </summary>
    public void AutoRunData()
    {
        if (!teachInfo.IsEnoughLevel())
        {
            return;
        }
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        if (!refitInfoDic.ContainsKey(worldID))
        {
            Debug.LogError(string.Format("refitInfoDic not contains key {0}", worldID));
            return;
        }
        foreach (var item in refitInfoDic[worldID])
        {
            // TryUpgrade(true) runs on every refit in list order, which follows any earlier
            // in-place sort.
            item.TryUpgrade(true);
        }
    }
}
