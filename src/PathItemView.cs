/*
 * Holds one road's car, enter and outer paths, set in the inspector, with RoadID assigned by
 * PathMgr as the road's child index. GetCarPath picks a random car path whose allowed range
 * depends on the road, the current world and the SpeedUp refit level of the given world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathItemView : MonoBehaviour
{
    public int RoadID { get; set; }

    [Header("Car Path")]
    [SerializeField]
    private List<PathCreation.PathCreator> carPathList = new List<PathCreation.PathCreator>();

    public List<PathCreation.PathCreator> CarPathList
    {
        get
        {
            return this.carPathList;
        }
    }

    [Header("Human Enter Path")]
    [SerializeField]
    private List<PathCreation.PathCreator> enterPathList = new List<PathCreation.PathCreator>();

    public List<PathCreation.PathCreator> EnterPathList
    {
        get
        {
            return this.enterPathList;
        }
    }

    [Header("Human Outer Path")]
    [SerializeField]
    private List<PathCreation.PathCreator> outerPathList = new List<PathCreation.PathCreator>();

    public List<PathCreation.PathCreator> OuterPathList
    {
        get
        {
            return this.outerPathList;
        }
    }

    private const int MIN_ROAD_COUNT = 1;

    public PathCreation.PathCreator GetCarPath(int worldID)
    {
        if (this.carPathList.Count <= 0)
        {
            Debug.LogErrorFormat("Try get the car path fail {0}", new object[]
            {
                this.carPathList.Count
            });
            return null;
        }
        int minIndex = 1;
        int maxIndex = this.CarPathList.Count;
        int refitLevel = Singleton<RefitMgr>.Instance.GetRefitLevel(worldID, RefitType.SpeedUp);
        // Random.Range excludes maxIndex. Road 0 draws from every path, as does any road while
        // WorldMgr's current world is 1, whatever worldID is passed. Roads 1 and 2 are held to
        // path 0 until the refit level passes 2. In every other case path 0 is left out, so with 3
        // paths and level 3, road 1 yields path 1 or 2.
        if (this.RoadID == 0 || Singleton<WorldMgr>.Instance.WorldID == 1)
        {
            minIndex = 0;
        }
        else if (this.RoadID == 1)
        {
            if (refitLevel <= 2)
            {
                minIndex = 0;
                maxIndex = 1;
            }
        }
        else if (this.RoadID == 2 && refitLevel <= 2)
        {
            minIndex = 0;
            maxIndex = 1;
        }
        int index = UnityEngine.Random.Range(minIndex, maxIndex);
        if (this.carPathList.Count == 0)
        {
            Debug.LogError("CarPath Count is wrong!");
            return null;
        }
        // Range(1, 1) returns 1, so a road with a single path falls back here to index 0.
        if (index >= this.carPathList.Count)
        {
            index = this.carPathList.Count - 1;
        }
        return this.carPathList[index];
    }
}
