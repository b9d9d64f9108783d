/*
 * Builds and owns the 24 parking slots of every world and dispatches parked cars. A DriveCars
 * message sets how many cars a world should send off and restarts a per-world coroutine. The
 * coroutine drives one car at a time from the first occupied slot, spaced by an interval scaled
 * with the world's speed multiplier, and then broadcasts DriveChange. WorldChange and car-data
 * changes make the affected slots re-check their lock state. Callers can also ask for the first
 * free slot, or for the free slot directly in front of a given one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParkMgr : Singleton<ParkMgr>
{
    private Transform parkRoot;
    /// <summary>
    /// Maps a world ID to its slots in index order; the first-match lookups below depend on that
    /// order.
    /// </summary>
    private Dictionary<int, List<ParkInfo>> parksDic = new Dictionary<int, List<ParkInfo>>();
    private List<Transform> parkParentPosList = new List<Transform>();
    /// <summary>
    /// Holds the running dispatch coroutine per world, so a new DriveCars message can stop it.
    /// </summary>
    private Dictionary<int, Coroutine> CreateDic = new Dictionary<int, Coroutine>();
    /// <summary>
    /// Counts the cars still to be driven off per world; the coroutine decrements it.
    /// </summary>
    private Dictionary<int, int> DriveCountDic = new Dictionary<int, int>();

    public const float DRIVE_ANIM_TIME = 0.75f;

    public const float ONE_CIRCLE_TIME = 15f;

    private const float CREATOR_INTERVAL_TIME = 0.65f;

    public const int PARK_COUNT = 24;

    public const int ROW_COUNT = 6;

    public void Init()
    {
        this.parkRoot = Singleton<ObjectPool>.Instance.Get("Env", "ParkRoot", false).transform;
        if (this.parkRoot.GetChild(0) == null)
        {
            Debug.LogError("ParkRoot is null!");
        }
        // Every world gets the same first child of ParkRoot as its slot parent, so all worlds take
        // slot positions from one set of children. InitData indexes this list by world and must
        // run after it is filled.
        for (int i = 0; i < WorldMgr.WORLD_COUNT; i++)
        {
            this.parkParentPosList.Add(this.parkRoot.GetChild(0));
        }
        this.InitData();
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
        Send.RegisterMsg(SendType.DriveCars, new BroadcastCallBack(this.OnDriveCars));
        Send.RegisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnWorldChange));
        Send.RegisterMsg(SendType.BottomDataChange, new BroadcastCallBack(this.OnBottomDataChange));
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.DriveCars, new BroadcastCallBack(this.OnDriveCars));
        Send.UnregisterMsg(SendType.WorldChange, new BroadcastCallBack(this.OnWorldChange));
        Send.UnregisterMsg(SendType.BottomDataChange, new BroadcastCallBack(this.OnBottomDataChange));
    }
    private void OnWorldChange(object[] _objs)
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        List<ParkInfo> parkList = this.GetParkList(worldID);
        if (parkList == null)
        {
            return;
        }
        foreach (ParkInfo current in parkList)
        {
            current.Refresh();
        }
    }
    private void OnDriveCars(object[] _objs)
    {
        int worldID = (int)_objs[0];
        // The count replaces any remainder rather than adding to it: with 3 left and a new message
        // of 5, five cars are sent.
        this.DriveCountDic[worldID] = (int)_objs[1];
        if (this.CreateDic.ContainsKey(worldID))
        {
            // Stopping the old coroutine first keeps one dispatcher per world. The new one starts
            // with no wait, so its first car leaves at once.
            CoDelegator.StopCoroutineEx(this.CreateDic[worldID]);
        }
        this.CreateDic[worldID] = CoDelegator.Coroutine(this.CoCheckCreate(worldID));
    }
    private void OnBottomDataChange(object[] _objs)
    {
        int stationID = (int)_objs[0];
        DataType dataType = (DataType)_objs[1];
        if (dataType == DataType.Car)
        {
            List<ParkInfo> parkList = this.GetParkList(stationID);
            if (parkList == null)
            {
                return;
            }
            foreach (ParkInfo current in parkList)
            {
                current.Refresh();
            }
        }
    }
    private void InitData()
    {
        int worldCount = Singleton<WorldMgr>.Instance.WorldCount();
        for (int i = 0; i < worldCount; i++)
        {
            List<ParkInfo> list = new List<ParkInfo>();
            Transform parkParent = this.parkParentPosList[i];
            BottomDataInfo carData = Singleton<BottomDataMgr>.Instance.GetDatas(i).carData;
            // Each parent needs at least PARK_COUNT children, and every slot of a world shares
            // that world's car data.
            for (int j = 0; j < PARK_COUNT; j++)
            {
                Transform child = parkParent.GetChild(j);
                list.Add(new ParkInfo(i, j, carData, child.position));
            }
            this.parksDic.Add(i, list);
        }
    }
    public List<ParkInfo> GetParkList(int stationID)
    {
        if (!this.parksDic.ContainsKey(stationID))
        {
            Debug.LogErrorFormat("Park Dic Not Contain {0}", new object[]
            {
                stationID
            });
            return null;
        }
        return this.parksDic[stationID];
    }
    public List<ParkInfo> GetCurrentParkList()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        return this.GetParkList(worldID);
    }
    private IEnumerator CoCheckCreate(int worldID)
    {
        // Each world's coroutine keeps its own wait.
        float curIntervalTime = 0f;
        while (this.DriveCountDic[worldID] > 0)
        {
            while (curIntervalTime > 0f)
            {
                yield return null;
                // The wait shrinks faster with a larger multiplier: at 2, the 0.65 interval passes
                // in about 0.33 seconds.
                curIntervalTime -= Time.deltaTime * CarMgr.Instance.GetSpeedMul(worldID);
            }
            if (this.DriveCar(worldID))
            {
                this.DriveCountDic[worldID]--;
                Send.SendMsg(SendType.HumanDrive, new object[]
                {
                    worldID,
                    1
                });
            }
            else
            {
                // A failed drive leaves the count unchanged, so the loop retries after the next
                // interval until a parked car appears.
                Debug.LogError("DriveCar is fail!");
            }
            curIntervalTime = CREATOR_INTERVAL_TIME;
        }
        // This point is also reached when the count starts at zero or below; DriveChange goes out
        // one frame after the last car.
        yield return null;

        Send.SendMsg(SendType.DriveChange, new object[]
        {
            worldID
        });
    }
    private bool DriveCar(int worldID)
    {
        List<ParkInfo> list = this.parksDic[worldID];
        ParkInfo parkInfo = null;
        // Picks the lowest-index slot that holds a car.
        foreach (ParkInfo current in 
            from x in list 
            where x.carInfo != null 
            select x)
        {
            parkInfo = current;
            break;
        }
        if (parkInfo == null)
        {
            return false;
        }
        // The car is driven before RemoveCar clears carInfo and frees the slot to CanUse.
        parkInfo.carInfo.DriveCar();
        parkInfo.RemoveCar();
        Send.SendMsg(SendType.RefreshEnterHuman, new object[]
        {
            worldID
        });
        return true;
    }
    public ParkInfo GetEmptyParkInfo(int worldID)
    {
        if (!this.parksDic.ContainsKey(worldID))
        {
            Debug.LogError("ParksDic not contains the key : " + worldID);
            return null;
        }
        // Returns the lowest-index CanUse slot; InUse slots are skipped, even those with no car
        // yet.
        foreach (ParkInfo current in 
            from x in this.parksDic[worldID] 
            where x.state == ParkState.CanUse 
            select x)
        {
            return current;
        }
        Debug.LogError("ParksDic can't find empty parkInfo : " + worldID);
        return null;
    }
    public ParkInfo GetFrontParkInfo(int _worldID, int _RowKey, int _rowIndex)
    {
        // RowKey 0 is the front row and has nothing ahead of it.
        if (_RowKey <= 0)
        {
            return null;
        }
        if (!this.parksDic.ContainsKey(_worldID))
        {
            Debug.LogError("ParksDic not contains the key : " + _worldID);
            return null;
        }
        List<ParkInfo> list = this.parksDic[_worldID];
        int frontRowKey = _RowKey - 1;
        foreach (ParkInfo current in list)
        {
            // Looks for the same column one row forward, so slot 14 (row 2, column 2) maps to slot
            // 8. Only carInfo is checked, not the slot's state.
            if (current.RowKey == frontRowKey && current.RowIndex == _rowIndex)
            {
                if (current.carInfo == null)
                {
                    return current;
                }
            }
        }
        return null;
    }
}
