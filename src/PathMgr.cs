/*
 * Indexes road path views by station. Each child of the pooled PathRoot is a station, keyed by its
 * child index, and each of its children carrying a PathItemView is one road. The current road is
 * chosen from RoadMgr's road level. The enter, outer and car path getters all go through that
 * lookup and log when a path is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathMgr : Singleton<PathMgr>
{
    private GameObject pathRootGO;

    private Dictionary<int, List<PathItemView>> pathDic = new Dictionary<int, List<PathItemView>>();

    public void Init()
    {
        this.InitList();
        this.InitMsg();
    }
    public void Clear()
    {
        this.ClearMsg();
    }
    public void StartBattle()
    {
    }
    public void InitMsg()
    {
    }
    public void ClearMsg()
    {
    }
    private void InitList()
    {
        this.pathRootGO = Singleton<ObjectPool>.Instance.Get("Road", "PathRoot", false);
        int childCount = this.pathRootGO.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = this.pathRootGO.transform.GetChild(i);
            List<PathItemView> list = new List<PathItemView>();
            for (int j = 0; j < child.childCount; j++)
            {
                PathItemView component = child.GetChild(j).GetComponent<PathItemView>();
                if (component != null)
                {
                    // RoadID is the child index, so a child without the component still uses up an
                    // index. Later roads keep their position-based IDs while the list closes the
                    // gap.
                    component.RoadID = j;
                    list.Add(component);
                }
                else
                {
                    Debug.LogErrorFormat("PathItemView is null with station :{0}", new object[]
                    {
                        j
                    });
                }
            }
            this.pathDic[i] = list;
        }
    }
    public PathItemView GetPathItemView(int stationID)
    {
        // Road levels start at 1, so level 3 selects the third road view in the list.
        int roadIndex = Singleton<RoadMgr>.Instance.GetRoadLevel(stationID) - 1;
        PathItemView result = null;
        if (this.pathDic.ContainsKey(stationID) && roadIndex < this.pathDic[stationID].Count)
        {
            result = this.pathDic[stationID][roadIndex];
        }
        else
        {
            // The message logs the road index, not the station.
            Debug.LogErrorFormat("PathDic not contains {0}", new object[]
            {
                roadIndex
            });
        }
        return result;
    }
    public PathCreation.PathCreator GetEnterPath(int stationID)
    {
        // Only the first entry of the list is used.
        PathCreation.PathCreator pathCreator = this.GetPathItemView(stationID).EnterPathList[0];
        if (pathCreator == null)
        {
            Debug.LogErrorFormat("enter pathCreator is null with stationID: {0}", new object[]
            {
                stationID
            });
        }
        return pathCreator;
    }
    public PathCreation.PathCreator GetOuterPath(int stationID)
    {
        PathCreation.PathCreator pathCreator = this.GetPathItemView(stationID).OuterPathList[0];
        if (pathCreator == null)
        {
            Debug.LogErrorFormat("outer pathCreator is null with stationID: {0}", new object[]
            {
                stationID
            });
        }
        return pathCreator;
    }
    public PathCreation.PathCreator GetCarPath(int stationID)
    {
        // The station ID is passed as the world ID, so refit levels are read by the same key.
        PathCreation.PathCreator pathCreator = this.GetPathItemView(stationID).GetCarPath(stationID);
        if (pathCreator == null)
        {
            Debug.LogErrorFormat("car path pathCreator is null with stationID: {0}", new object[]
            {
                stationID
            });
        }
        return pathCreator;
    }
}
