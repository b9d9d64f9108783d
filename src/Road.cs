/*
 * Shows one station's road variants. Init caches each child road and the children of its Parts
 * node, then deactivates the whole object. Refresh, driven by the attached RoadInfo, activates
 * only the child whose 1-based position equals the road level. Within that child it activates only
 * the part whose index equals StationID. SetData must come after Init, because Refresh walks the
 * lists Init fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class Road : MonoBehaviour
{
	private RoadInfo roadInfo;
	Transform partsTR;
	List<Transform> roadList = new List<Transform>();
	/// <summary>
	/// Keyed by child index. Roads without a Parts child get no entry, so Refresh leaves their
	/// parts as they are.
	/// </summary>
	Dictionary<int, List<Transform>> partsDic = new Dictionary<int, List<Transform>>();

	public void Init()
	{
		int childCount = transform.childCount;
		for (int idx = 0; idx < childCount; idx++)
		{
			var roadTF = transform.GetChild(idx);
			roadList.Add(roadTF);
			var roadPartsList = new List<Transform>();
			Transform partsTR = Util.GetChildControl<Transform>(roadTF.gameObject, "Parts");
			if (partsTR != null)
			{
				for (int partCount = 0; partCount < partsTR.childCount; partCount++)
				{
					roadPartsList.Add(partsTR.GetChild(partCount));
				}
				partsDic[idx] = roadPartsList;
			}
		}

		gameObject.SetActive(false);
	}

	public void SetData(RoadInfo _roadInfo)
	{
		roadInfo = _roadInfo;
		Refresh();
	}

	public void ClearData()
	{
		roadInfo = null;
	}

	public void Refresh()
	{
		if (roadInfo == null)
		{
			return;
		}

		// Child positions count from 1: with road level 2, only roadList[1] stays active.
		int idx = 1;
		int stationLv = roadInfo.GetRoadLevel();
		for (int i = 0; i < roadList.Count; i++)
		{
			var roadGo = roadList[i].gameObject;
			if (idx == stationLv)
			{
				roadGo.SetActive(true);
				if (partsDic.ContainsKey(i))
				{
					var parts = partsDic[i];
					for (int j = 0; j < parts.Count; j++)
					{
						var partGO = parts[j].gameObject;
						bool isActive = (j == roadInfo.StationID);
						partGO.SetActive(isActive);
					}
				}
			}
			else
			{
				roadGo.SetActive(false);
			}

			idx++;
		}
	}
}
