/*
 * Owns the per-world CarInfo lists and the messages that change them. Init creates an empty list
 * for every world and registers the handlers; Update ticks every CarInfo only while the battle is
 * in the Game state. CreateCar reuses a slot in state None or appends a new CarInfo, then gives it
 * the world's path, parks it and hands out unlocked new skins. After a short delay it sends the
 * car driving if nothing in that world is driving. The other methods derive counts, speed
 * multipliers and earnings from BottomDataMgr data and active bonuses, and announce view changes
 * through CurrentCarInfoChange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathCreation;
using System.Linq;
public class CarMgr : Singleton<CarMgr>
{
    /// <summary>
    /// Seconds per lap at speed 1, as used by GetMinuteEarnTimes.
    /// </summary>
    public const float ONE_CIRCLE_TIME = 15.0f;
    private const float CREATOR_INTERVAL_TIME = 2.25f;
    public GameObject CarInfoRoot = new GameObject("CarInfoRoot");
    /// <summary>
    /// Shared by all worlds, so every CarInfo created gets a distinct index even when the cars are
    /// in different worlds.
    /// </summary>
    private int createIndex = 0;
    /// <summary>
    /// Filled by AddDriveCar and trimmed in OnClearCarInfo; a world gets a key only once a car has
    /// been added to it.
    /// </summary>
    public Dictionary<int, List<CarInfo>> driveCarInfoDic = new Dictionary<int, List<CarInfo>>();
    /// <summary>
    /// Keyed by world ID. Entries in state None are free slots that CreateCar reuses, so a list can
    /// be longer than the number of live cars.
    /// </summary>
    public Dictionary<int, List<CarInfo>> carInfoDic = new Dictionary<int, List<CarInfo>>();


    /// <summary>
    /// Needs WorldMgr to know the world count already; worlds 0 to count-1 each get an empty list.
    /// </summary>
    public void Init()
    {
        for (int i = 0, length = Singleton<WorldMgr>.Instance.WorldCount(); i < length; i++)
        {
            carInfoDic[i] = new List<CarInfo>();
        }
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
    }

    public void Update()
    {

        // Outside the Game state, no CarInfo advances.
        if (Singleton<BattleMgr>.Instance.state != BattleState.Game)
            return;
        foreach (var item in carInfoDic)
        {
            foreach (var info in item.Value)
            {
                info.Update();
            }

        }
    }
    /// <summary>
    /// ClearMsg removes these same handlers, so the two lists must be kept in step.
    /// </summary>
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.CreateCar, OnCreateCar);
        Send.RegisterMsg(SendType.UnlockRoad, OnUnlockRoad);
        Send.RegisterMsg(SendType.UnlockSpeed, OnUnlockSpeed);
        Send.RegisterMsg(SendType.CloseNewSkin, OnCloseNewSkin);
        Send.RegisterMsg(SendType.NewCarWinClose, OnNewCarWinClose);
        Send.RegisterMsg(SendType.CanSupplementCar, OnDriveChange);
        Send.RegisterMsg(SendType.ClearCarInfo, OnClearCarInfo);
        Send.RegisterMsg(SendType.ClickRightTimeChange, OnClickTimeChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataInfoChange);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.CreateCar, OnCreateCar);
        Send.UnregisterMsg(SendType.UnlockRoad, OnUnlockRoad);
        Send.UnregisterMsg(SendType.UnlockSpeed, OnUnlockSpeed);
        Send.UnregisterMsg(SendType.CloseNewSkin, OnCloseNewSkin);
        Send.UnregisterMsg(SendType.NewCarWinClose, OnNewCarWinClose);
        Send.UnregisterMsg(SendType.CanSupplementCar, OnDriveChange);
        Send.UnregisterMsg(SendType.ClearCarInfo, OnClearCarInfo);
        Send.UnregisterMsg(SendType.ClickRightTimeChange, OnClickTimeChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataInfoChange);
    }

    private void OnNewCarWinClose(object[] _objs)
    {
        CheckNewCar();
    }

    /// <summary>
    /// Skins are rechecked here only when NewCarWindow is closed; otherwise OnNewCarWinClose does
    /// it when that window closes.
    /// </summary>
    private void OnCloseNewSkin(object[] _objs)
    {
        if (!BaseWindowWrapper<NewCarWindow>.Instance.hasOpen)
        {
            CheckNewCar();
        }
    }

    /// <summary>
    /// _objs[0] is the world ID. Every car in WaitMove is collected and ordered by ParkIndex; for
    /// example, indices 2, 0 and a car with no park give the order 0, 2, then the unparked car.
    /// </summary>
    private void OnDriveChange(object[] _objs)
    {
        int worldId = (int)_objs[0];
        if (!carInfoDic.ContainsKey(worldId))
        {
            Debug.LogError("CarInfo Dic Not Contain key!");
            return;
        }
        var carInfoList = carInfoDic[worldId];
        List<CarInfo> exitList = new List<CarInfo>();
        var wait = carInfoList.Where(x => x.CurCarState == CarState.WaitMove);
        foreach (var info in wait)
        {
            exitList.Add(info);
        }
        exitList.Sort((a, b) =>
        {
            if(a.CurParkInfo!=null&&b.CurParkInfo != null)
            {
                if (a.CurParkInfo.ParkIndex < b.CurParkInfo.ParkIndex)
                {
                    return -1;
                }
                else if (a.CurParkInfo.ParkIndex == b.CurParkInfo.ParkIndex)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            // Cars without a park slot sort after those with one.
            return (a.CurParkInfo == null ? 1 : 0) - (b.CurParkInfo == null ? 1 : 0);
        });
        // Cars are supplemented in this sorted order.
        foreach (var carInfo in exitList)
        {
            carInfo.SupplementCar();
        }
    }

    /// <summary>
    /// _objs[1] carries the DataType that changed; only speed changes require car tween speeds to
    /// be recomputed.
    /// </summary>
    private void OnBottomDataInfoChange(object[] _objs)
    {
        if((DataType)_objs[1] == DataType.Speed)
        {
            RefreshCarTWSpeed();
        }
    }

    private void OnClickTimeChange(object[] _objs)
    {
        RefreshCarTWSpeed();
    }

    /// <summary>
    /// _objs[0] is the CarInfo to drop from its world's drive list; a world with no drive list is
    /// ignored.
    /// </summary>
    private void OnClearCarInfo(object[] _objs)
    {
        CarInfo info = (CarInfo)_objs[0];
        int worldID = info.WorldID;
        if (!driveCarInfoDic.ContainsKey(worldID))
            return;
        driveCarInfoDic[worldID].Remove(info);
        // Once no car in the world is in WaitPark, every car of that world gets SetTransparent.
        if (IsEmptyParkCar(worldID))
        {
            var carList = GetCarInfoList(worldID);
            foreach (var carInfo in carList)
            {
                carInfo.SetTransparent();
            }
        }
    }
    private void OnAddDriveCar(object[] _objs)
    {
        int worldID = (int)_objs[0];
        CarInfo info = (CarInfo)_objs[1];
        if (!driveCarInfoDic.ContainsKey(worldID))
        {
            driveCarInfoDic[worldID] = new List<CarInfo>();
        }
        driveCarInfoDic[worldID].Add(info);
    }

    private void OnUnlockSpeed(object[] _objs)
    {
        int worldID = (int)_objs[0];
        ResetCarPath(worldID);
    }

    private void OnUnlockRoad(object[] _objs)
    {
        int worldID = (int)_objs[0];
        ResetCarPath(worldID);
    }

    /// <summary>
    /// Unknown worlds are skipped.
    /// </summary>
    private void ResetCarPath(int worldID)
    {
        var carList = GetCarInfoList(worldID);
        if (carList == null)
        {
            return;
        }
        PathCreator path = Singleton<PathMgr>.Instance.GetCarPath(worldID);
        // Cars in state None are free slots and keep their old path until CreateCar sets them up
        // again.
        foreach (var info in carList.Where(x => x.CurCarState !=CarState.None))
        {
            info.CurPathCreator = path;
        }
    }

    /// <summary>
    /// _objs[0] is the ParkInfo and _objs[1] whether the car is new.
    /// </summary>
    private void OnCreateCar(object[] _objs)
    {
        var parkInfo = (ParkInfo)_objs[0];
        bool isNew = (bool)_objs[1];
        CreateCar(parkInfo, isNew);
        // Views are rebuilt here only for the world on screen; other worlds are bound when
        // WorldChange triggers CarViews.
        if (parkInfo.WorldID == Singleton<WorldMgr>.Instance.WorldID)
        {
            Send.SendMsg(SendType.CurrentCarInfoChange);
        }
    }

    private void CreateCar(ParkInfo parkInfo, bool isNew)
    {
        // For a world not in carInfoDic this list starts empty, and it is stored only if a path
        // exists; without a path the car is neither stored nor set up.
        List<CarInfo> carList = new List<CarInfo>();
        var worldID = parkInfo.WorldID;
        if (carInfoDic.ContainsKey(worldID))
        {
            carList = GetCarInfoList(worldID);
        }
        CarInfo info = null;
        // The first free slot is reused; if there is none, a new CarInfo takes the next
        // createIndex.
        foreach (var emptyInfo in carList.Where(x => x.CurCarState ==CarState.None))
        {
            info = emptyInfo;
            break;
        }
        if (info == null)
        {
            info = new CarInfo(worldID, createIndex);
            carList.Add(info);
            createIndex++;
        }
        PathCreator path = Singleton<PathMgr>.Instance.GetCarPath(worldID);
        if (path != null)
        {
            carInfoDic[worldID] = carList;
            // The car is set up as parked when at least one car in the world is in WaitPark.
            var isPark = !IsEmptyParkCar(worldID);
            info.SetData(path, parkInfo, isPark, isNew);
            // SetNewSkin works on its own copy of this list.
            List<SkinInfo> unlockList = new List<SkinInfo>(Singleton<SkinMgr>.Instance.GetUnlockNewSkinList());
            SetNewSkin(carList, unlockList);
            parkInfo.AddCar(info);
            // The delay gives other cars a moment to change state before the drive check.
            CoDelegator.Coroutine(CoDelaySupplementCar(info, worldID));
        }
    }

    /// <summary>
    /// After 0.3 s, the new car is supplemented only if no car of its world is in Drive.
    /// </summary>
    IEnumerator CoDelaySupplementCar(CarInfo carInfo,int worldID)
    {
        yield return new WaitForSeconds(0.3f);
        if (IsEmptyDriveCar(worldID))
        {
            carInfo.SupplementCar();
        }
    }

    public List<CarInfo> GetCurrentInfoList()
    {
        int stationID = Singleton<WorldMgr>.Instance.WorldID;
        return GetCarInfoList(stationID);
    }

    /// <summary>
    /// For an unknown world this returns a new list that is not stored, so adding to it leaves
    /// driveCarInfoDic unchanged.
    /// </summary>
    public List<CarInfo> GetDriveCarInfoList(int stationID)
    {
        if (!driveCarInfoDic.ContainsKey(stationID))
        {
            return new List<CarInfo>();
        }
        return driveCarInfoDic[stationID];
    }

    /// <summary>
    /// 车数量是否已经到

    /// </summary>
    /// <param name="stationID"></param>
    /// <returns></returns>
    public bool IsFullCar(int stationID)
    {
        // A world not in carInfoDic counts as not full; otherwise the cars not in state None are
        // compared with the maximum from the car attribute.
        if(!carInfoDic.ContainsKey(stationID))
        {
            return false;
        }
        var curNum = GetCarCount(stationID);
        var maxNum = GetMaxCarCount(stationID);
        return curNum >= maxNum;
    }

    /// <summary>
    /// 当前已有车的数量
    /// </summary>
    /// <returns></returns>
    public int GetCarCount(int stationID)
    {
        // Only states other than None count, so free slots are excluded.
        if (!carInfoDic.ContainsKey(stationID))
        {
            return 0;
        }
        List<CarInfo> carList = carInfoDic[stationID];
        int count = 0;
        foreach (var carInfo in carList)
        {
            if (carInfo.CurCarState != CarState.None)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null, not an empty list, for an unknown world; ResetCarPath and CarViews.InitList
    /// check for this.
    /// </summary>
    public List<CarInfo> GetCarInfoList(int stationID)
    {
        if (!carInfoDic.ContainsKey(stationID))
        {
            return null;
        }
        return carInfoDic[stationID];

    }

    /// <summary>
    /// For example, a global speed of 3 and a default of 1.5 give 2.
    /// </summary>
    public float GetSpeedMul(int WorldID)
    {
        return GetGlobalSpeed(WorldID) / GetDefaultSpeed(WorldID);
    }
    public float GetMaxCarCount(int _stationID)
    {
        return Singleton<BottomDataMgr>.Instance.GetDatas(_stationID).carData.GetAttribute();
    }

    /// <summary>
    /// Formats the current maximum car count against carData's upper limit, for example "5/20".
    /// </summary>
    public string GetCurCarCountDes()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        int maxCarNum = (int)Singleton<BottomDataMgr>.Instance.GetDatas(worldID).carData.GetMaxValue();
        return string.Format("{0}/{1}", GetMaxCarCount(worldID), maxCarNum);
    }
    /// <summary>
    /// 每分钟赚的代币
    /// </summary>
    /// <param name="stationID"></param>
    /// <returns></returns>
    public float GetMinuteEarnTimes(int stationID)
    {
        var minute = 60f; 
        // Cars times laps per minute each; for example, 4 cars at speed 1.5 give 4 × 60 × 1.5 / 15
        // = 24.
        return GetMaxCarCount(stationID) * minute * GetGlobalSpeed(stationID)/ONE_CIRCLE_TIME;
    }

    /// <summary>
    /// A product of four factors, so 1.2 × 2 × 1.5 × 1 gives 3.6, and any factor of 0 gives 0.
    /// </summary>
    public float GetGlobalSpeed(int stationID)
    {
        var speed = Singleton<BottomDataMgr>.Instance.GetDatas(stationID).speedData.GetAttribute();
        var global = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.DoubleSpeed);
        var click = Singleton<PlayerMgr>.Instance.GetClickSpeed(true);
        var saboteurSpeedDec = Singleton<SaboteurMgr>.Instance.GetDestorySpeed();
        return speed * global * click * saboteurSpeedDec;
    }

    public float GetDefaultSpeed(int stationID)
    {
        return Singleton<BottomDataMgr>.Instance.GetDatas(stationID).speedData.GetDefaultAttribute();
    }

    /// <summary>
    /// For example, a maximum of 6 against a default of 3 gives 2.
    /// </summary>
    public float GetCarCountMul(int stationID)
    {
        var defaultCarNum = Singleton<BottomDataMgr>.Instance.GetDatas(stationID).carData.GetDefaultValue();
        return GetMaxCarCount(stationID) / defaultCarNum;
    }


    /// <summary>
    /// The list for a world is created on its first add.
    /// </summary>
    public void AddDriveCar(int worldID, CarInfo carInfo)
    {
        if (!driveCarInfoDic.ContainsKey(worldID))
        {
            driveCarInfoDic[worldID] = new List<CarInfo>();
        }
        driveCarInfoDic[worldID].Add(carInfo);
    }

    /// <summary>
    /// Runs on speed data changes and on click time changes, so every CarInfo in every world
    /// recomputes its tween speed.
    /// </summary>
    private void RefreshCarTWSpeed()
    {
        foreach (var item in carInfoDic)
        {
            foreach (var carInfo in item.Value)
            {
                carInfo.SetTWSpeed();
            }
        }
    }

    /// <summary>
    /// True when no car in the world is in Drive; an unknown world logs an error and counts as
    /// empty.
    /// </summary>
    public bool IsEmptyDriveCar(int worldID)
    {
        bool isEmpty = true;
        if (!carInfoDic.ContainsKey(worldID))
        {
            Debug.LogError("CarInfoDic not contaion key: " + worldID);
            return isEmpty;
        }
        var curDrives = carInfoDic[worldID].Where(x => x.CurCarState == CarState.Drive);
        foreach (var info in curDrives)
        {
            isEmpty = false;
        }
        return isEmpty;
    }

    /// <summary>
    /// Same check for WaitPark; CreateCar uses it for the parked flag and OnClearCarInfo for
    /// transparency.
    /// </summary>
    public bool IsEmptyParkCar(int worldID)
    {
        bool isEmpty = true;
        if (!carInfoDic.ContainsKey(worldID))
        {
            Debug.LogError("CarInfoDic not contaion key: " + worldID);
            return isEmpty;
        }
        var curParks = carInfoDic[worldID].Where(x => x.CurCarState == CarState.WaitPark);
        foreach (var info in curParks)
        {
            isEmpty = false;
        }
        return isEmpty;
    }

    /// <summary>
    /// Each world is checked against the full list of unlocked skins on its own, and the views are
    /// then told to rebind.
    /// </summary>
    private void CheckNewCar()
    {
        List<SkinInfo> unlockList = new List<SkinInfo>(Singleton<SkinMgr>.Instance.GetUnlockNewSkinList());
        foreach (var list in carInfoDic)
        {
            SetNewSkin(list.Value, unlockList);
        }
        Send.SendMsg(SendType.CurrentCarInfoChange);
    }

    /// <summary>
    /// Skins that a car already shows are taken off a copy of the unlocked list, and the rest go in
    /// order to cars without a new skin, whatever their state. For example, with A, B and C
    /// unlocked and one car showing B, cars X and Y get A and C.
    /// </summary>
    private void SetNewSkin(List<CarInfo> carInfoList, List<SkinInfo> unlockList)
    {
        SortCarList(carInfoList);
        List<CarInfo> unlockCarList = new List<CarInfo>();
        List< SkinInfo> unlockSkinList = new List<SkinInfo>(unlockList);
        foreach (var carInfo in carInfoList)
        {
            if (!carInfo.IsNewSkin)
            {
                unlockCarList.Add(carInfo);
            }else
            {
                if (unlockSkinList.Contains(carInfo.NewSkinInfo))
                {
                    unlockSkinList.Remove(carInfo.NewSkinInfo);
                }
            }
        }
        var index = 0;
        // Stops when the skins run out, so extra cars keep their normal skin.
        foreach (var carInfo in unlockCarList)
        {
            if (index >= unlockSkinList.Count)
                break;
            carInfo.SetNewSkinData(unlockSkinList[index]);
            index++;
        }
    }

    /// <summary>
    /// Cars without a new skin sort first and new-skin cars follow by ascending SkinIndex. Two cars
    /// without a new skin compare equal, and List.Sort is unstable, so their order may change.
    /// </summary>
    private void SortCarList(List<CarInfo> carInfoList)
    {
        carInfoList.Sort((a, b) =>
        {
            if(a.IsNewSkin||b.IsNewSkin)
            {
                if (!a.IsNewSkin && b.IsNewSkin)
                {
                    return -1;
                }
                else if (a.IsNewSkin && !b.IsNewSkin)
                {
                    return 1;
                }
                else
                {
                    if(a.NewSkinInfo.SkinIndex < b.NewSkinInfo.SkinIndex)
                    {
                        return -1;
                    }else if(a.NewSkinInfo.SkinIndex == b.NewSkinInfo.SkinIndex)
                    {
                        return 0;
                    }else
                    {
                        return 1;
                    }
                }
            }
            return 0;
        });
    }

}
