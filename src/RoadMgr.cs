/*
 * Owns one RoadInfo per world index and turns road unlocks into the unlock window. An UnlockRoad
 * message opens the window at once when the unlocked station is the current world. Otherwise the
 * station is remembered in unlockTipDic, and the window opens when a WorldChange message makes
 * that station current.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadMgr : Singleton<RoadMgr>
{
	private Dictionary<int, RoadInfo> roadInfoDic = new Dictionary<int, RoadInfo>();
	/// <summary>
	/// Maps a station ID to the level of its first pending unlock. A later unlock for the same
	/// station is not stored while one is still pending.
	/// </summary>
	private Dictionary<int, int> unlockTipDic = new Dictionary<int, int>();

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

	#region message
	public void InitMsg()
	{
		Send.RegisterMsg(SendType.UnlockRoad, OnUnlockRoad);
		Send.RegisterMsg(SendType.WorldChange, OnStationChange);
	}

	public void ClearMsg()
	{
		Send.UnregisterMsg(SendType.UnlockRoad, OnUnlockRoad);
		Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
	}
	#endregion

	private void OnStationChange(params object[] _objs)
	{
		int stationID = WorldMgr.Instance.WorldID;
		if (unlockTipDic.ContainsKey(stationID))
		{
			OpenUnlockWin();
			unlockTipDic.Remove(stationID);
		}
	}

	private void OnUnlockRoad(params object[] _objs)
	{
		// Expects the payload that RoadInfo.GetRoadLevel sends: station ID first, then level.
		int stationID = (int)_objs[0];
		int curLevel = (int)_objs[1];
		bool isOpenUnlockWindow = TryOpenUnlockWin(stationID);
		if (!isOpenUnlockWindow && !unlockTipDic.ContainsKey(stationID))
		{
			unlockTipDic[stationID] = curLevel;
		}
	}

	private void InitList()
	{
		roadInfoDic.Clear();
		int worldCount = WorldMgr.Instance.WorldCount();
		for (int i = 0; i < worldCount; i++)
		{
			roadInfoDic[i] = new RoadInfo(i);
		}
	}

	public int GetRoadLevel(int stationID)
	{
		// Unknown station IDs report level 1 instead of failing.
		int roadLevel = 1;
		if (roadInfoDic.ContainsKey(stationID))
		{
			roadLevel = roadInfoDic[stationID].GetRoadLevel();
		}

		return roadLevel;
	}

	public RoadInfo GetRoadInfo(int stationID)
	{
		RoadInfo roadInfo = null;
		if (roadInfoDic.ContainsKey(stationID))
		{
			roadInfo = roadInfoDic[stationID];
		}

		return roadInfo;
	}

	private bool TryOpenUnlockWin(int stationID)
	{
		bool isCurStation = (stationID == WorldMgr.Instance.WorldID);
		if (isCurStation)
		{
			OpenUnlockWin();
		}

		return isCurStation;
	}

	private void OpenUnlockWin()
	{
		BaseWindowWrapper<UnlockWindow>.Instance.SetData(UnlockType.Road);
		WindowMgr.Instance.OpenWindow<UnlockWindow>();
	}
}
