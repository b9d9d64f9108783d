/*
 * Links each child Road under the pooled road root to a RoadInfo, taking the child index as the
 * station ID. Only the current world's Road is kept active. WorldChange re-selects the active Road
 * and refreshes it. GradeChange only refreshes, because grade can raise the road level.
 */
using System.Collections.Generic;
using UnityEngine;


public class RoadViews : Singleton<RoadViews>
{
	private Dictionary<int, Road> roadRootDic = new Dictionary<int, Road>();
	private Transform roadRoot;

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

	#region message
	public void InitMsg()
	{
		Send.RegisterMsg(SendType.WorldChange, OnStationChange);
		Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
		Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
	}
	#endregion

	private void OnGradeChange(params object[] _objs)
	{
		RefreshRoad();
	}

	private void OnStationChange(params object[] _objs)
	{
		Refresh();

		RefreshRoad();
	}

	private void InitData()
	{
		roadRoot = Singleton<ObjectPool>.Instance.Get("Road", "RoadRoot").transform;
		for (int i = 0; i < roadRoot.childCount; i++)
		{
			var roadRootTF = roadRoot.GetChild(i);
			Road road = roadRootTF.GetComponent<Road>();
			if (road != null)
			{
				roadRootDic[i] = road;
				road.Init();
				// Road.Init has just deactivated the object, and SetData already lays out its
				// children. InitData's Refresh then reactivates only the current station's road.
				road.SetData(RoadMgr.Instance.GetRoadInfo(i));
			}
			else
			{
				Debug.LogErrorFormat("Refit View {0} is null!", i);
			}
		}

		Refresh();
	}

	private void Refresh()
	{
		int stationID = WorldMgr.Instance.WorldID;
		foreach (var roadRoot in roadRootDic)
		{
			roadRoot.Value.gameObject.SetActive(roadRoot.Key == stationID);
		}
	}

	private void RefreshRoad()
	{
		int stationID = WorldMgr.Instance.WorldID;
		// Nothing happens when the current world has no Road child.
		if (roadRootDic.ContainsKey(stationID))
		{
			roadRootDic[stationID].Refresh();
		}
	}
}
