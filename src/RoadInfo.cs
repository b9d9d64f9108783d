/*
 * Holds a station's road level, saved in LocalSave under "Road" plus the station ID.
 */
using UnityEngine;

public class RoadInfo
{
	public int StationID { get; set; }

	/// <summary>
	/// 道路等级
	/// </summary>
	private int m_curRoadLevel;

	public int CurRoadLevel
	{
		get { return m_curRoadLevel; }
		set
		{
			m_curRoadLevel = value;
			LocalSave.SetInt(SaveKey(), value);
		}
	}
	// road升级标准
	private const int ROAD_UPGRADE_LEVEL = 10;
	// 最大增加阶段等级
	private const int MAX_ADD_LEVEL = 2;
	public RoadInfo(int _stationID)
	{
		StationID = _stationID;
		m_curRoadLevel = LocalSave.GetInt(SaveKey(), 1);
	}

	public int GetRoadLevel()
	{
		int defaultLevel = 1;
		// Example: a grade 15 above WORLD_LEVEL * StationID gives addLevel 1 and level 2. An
		// excess of 35 gives 3, clamped to 2, so level 3. A negative excess gives level 1.
		int addLevel = (GradeMgr.Instance.CurGrade - WorldMgr.WORLD_LEVEL * StationID) / ROAD_UPGRADE_LEVEL;
		addLevel = (addLevel > MAX_ADD_LEVEL)? MAX_ADD_LEVEL : (addLevel < 0) ? 0 : addLevel;
		int newLevel = defaultLevel + addLevel;
		// The saved level only rises. Raising it saves it and sends UnlockRoad with the station ID
		// and new level.
		if (newLevel > CurRoadLevel)
		{
			CurRoadLevel = newLevel;
			Send.SendMsg(SendType.UnlockRoad, StationID, CurRoadLevel);
		}

		return newLevel;
	}

	public string SaveKey()
	{
		return "Road" + StationID;
	}
}
