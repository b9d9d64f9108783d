/*
 * Shows the refit scene objects: one Refit view per world, found as children of a RefitRoot object
 * taken from the object pool, with only the current world's view active. Init must run after
 * RefitMgr has built its lists, because each view is filled from RefitMgr by its child index.
 * Grade, world and refit-info messages refresh either a whole view or one named item.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefitViews : Singleton<RefitViews>
{
    Dictionary<int, Refit> refitRootDic = new Dictionary<int, Refit>();

    private Transform refitRoot;

    #region init
    public void Init()
    {
        InitData();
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

    /// <summary>
    /// 等级改变
    /// </summary>
    /// <param name="_objs"></param>
    private void OnGradeChange(params object[] _objs)
    {
        RefreshRefit(Singleton<WorldMgr>.Instance.WorldID);
    }

    private void OnRefitInfoChange(params object[] _objs)
    {
        int stationID = (int)_objs[0];
        string searchName = (string)_objs[1];
        // A refit in another world gets a full refresh of that world's view. For the current
        // world, only the item named by searchName is refreshed.
        if (stationID != Singleton<WorldMgr>.Instance.WorldID)
        {
            RefreshRefit(stationID);
            return;
        }
        RefreshRefit(stationID, searchName);
    }

    private void OnStationChange(params object[] _objs)
    {
        Refresh();
    }
    #endregion

    private void InitData()
    {

        refitRoot = Singleton<ObjectPool>.Instance.Get("Road", "RefitRoot", false).transform;
        // Child index i is used as the world ID. A child without a Refit component is logged and
        // leaves a gap in the map.
        for (int i = 0; i < refitRoot.childCount; i++)
        {
            var item = refitRoot.GetChild(i).GetComponent<Refit>();
            if (item != null)
            {
                refitRootDic[i] = item;
                item.Init();
                item.SetData(Singleton<RefitMgr>.Instance.GetRefitInfoList(i));
            }
            else
            {
                Debug.LogErrorFormat("Refit View {0} is null!",i);
            }
        }
        Refresh();
    }


    #region refresh
    private void Refresh()
    {
        
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        foreach (var item in refitRootDic)
        {
            // Activates only the view whose key equals the current world ID and hides all others.
            item.Value.gameObject.SetActive(item.Key == worldID);
        }
    }

    /// <summary>
    /// 刷新当前station
    /// </summary>
    /// <param name="stationID"></param>
    private void RefreshRefit(int stationID)
    {
        if (refitRootDic.ContainsKey(stationID))
        {
            refitRootDic[stationID].Refresh();
        }
    }

    private void RefreshRefit(int stationID, string searchName)
    {
        if (refitRootDic.ContainsKey(stationID))
        {
            refitRootDic[stationID].Refresh(searchName);
        }
    }
    #endregion

    public Transform GetBalloonTrans()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        if (!refitRootDic.ContainsKey(worldID))
        {
            Debug.LogError(string.Format("Refit dic not contain key:{0}", worldID));
            // Callers get null when the current world has no view.
            return null;
        }
        return refitRootDic[worldID].GetBalloonTR();
    }
}
