/*
 * Manages eight worlds. WorldMgr holds one WorldInfo per index, so worldInfoList[i].WorldID equals
 * i, and relays game messages to them. Each WorldInfo keeps its own persisted unlock, tip and
 * reward flags. A world stays Lock until the player's grade reaches 50 times its id, then becomes
 * CanUnlock, and after gold is paid it becomes Unlock, or InUse if it is the selected world; world
 * 0 is always unlocked. During play, each unlocked world spawns passengers on a timer and sends
 * cars once the previous ones have finished, with the DriveChange message closing that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldMgr : Singleton<WorldMgr>
{
    public List<WorldInfo> worldInfoList = new List<WorldInfo>();
    /// <summary>
    /// Indexed by world id; GetIconName throws for any id past the eighth entry.
    /// </summary>
    string[] nameArr = { "America", "France", "England", "Canada", "Australia", "Germany", "China", "Barbados" };
    private const string WORLD_INDEX = "Station_Index";
    public const int WORLD_COUNT = 8;
    public const int WORLD_LEVEL = 50;
    public const float TIP_WORLD_REWARD = 10000;

    private int m_worldID;
    public int WorldID
    {
        get => m_worldID;
        set
        {
            // Setting the world persists it, broadcasts WorldChange and clears pending unlock
            // tips.
            m_worldID = value;
            LocalSave.SetInt(WORLD_INDEX, value);
            Send.SendMsg(SendType.WorldChange, value);
            ClearTip();
        }
    }

    private const string AUTO_CLOSE_KEY = "AUTO_CLOSE_KEY";
    private bool m_isAutoClose;
    public bool IsAutoClose
    {
        get => m_isAutoClose;
        set
        {
            m_isAutoClose = value;
            LocalSave.SetBool(AUTO_CLOSE_KEY, value);
        }
    }

    private const string SAVE_CLOSE_WIN_KEY = "Map_Win_Close";
    private bool m_isMapClose;
    public bool IsMapClose
    {
        get => m_isMapClose;
        set
        {
            m_isMapClose = value;
            LocalSave.SetBool(SAVE_CLOSE_WIN_KEY, value);
        }
    }

    /// <summary>
    /// Highest world id whose IsUnlock flag is set, recomputed on Init and on each UnlockStation
    /// message.
    /// </summary>
    public int lastCanUseWorldID;

    public void Init()
    {
        // WorldID is loaded before InitList because each WorldInfo constructor reads it to choose
        // between InUse and Unlock.
        m_worldID = LocalSave.GetInt(WORLD_INDEX, 0);
        m_isMapClose = LocalSave.GetBool(SAVE_CLOSE_WIN_KEY, false);
        m_isAutoClose = LocalSave.GetBool(AUTO_CLOSE_KEY, true);
        InitList();
        RefreshLastCanUseWorld();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
        foreach (var item in worldInfoList)
        {
            item.StartBattle();
        }
    }

    public void Update()
    {
        if (Singleton<BattleMgr>.Instance.state != BattleState.Game)
        {
            return;
        }
        foreach (var item in worldInfoList)
        {
            item.Update();
        }
    }

    #region Msg
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.DriveChange, DriveChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.ClickStation, OnClickStation);
        Send.RegisterMsg(SendType.ChooseStation, OnChooseStation);
        Send.RegisterMsg(SendType.UnlockStation, OnUnlockStation);
        Send.RegisterMsg(SendType.CloseStationWin, OnCloseStationWin);
        Send.RegisterMsg(SendType.CheckWorldCompleted, OnCheckWorldComplete);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.DriveChange, DriveChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.ClickStation, OnClickStation);
        Send.UnregisterMsg(SendType.ChooseStation, OnChooseStation);
        Send.UnregisterMsg(SendType.UnlockStation, OnUnlockStation);
        Send.UnregisterMsg(SendType.CloseStationWin, OnCloseStationWin);
        Send.UnregisterMsg(SendType.CheckWorldCompleted, OnCheckWorldComplete);
    }

    void OnCloseStationWin(object[] _objs)
    {
        // Acts only the first time the station window closes; after that, the saved flag keeps the
        // tip window from opening again.
        if (IsMapClose)
        {
            return;
        }
        IsMapClose = true;
        IsAutoClose = false;
        Singleton<WindowMgr>.Instance.OpenWindow<WorldTipWindow>();
    }

    void DriveChange(object[] _objs)
    {
        // The first argument is the world id, used directly as a list index. Marking the drive
        // finished lets that world's UpdateCheckCreator dispatch its next cars.
        int _worldId = (int)_objs[0];
        worldInfoList[_worldId].IsFinishDrive = true;
    }

    void OnCheckWorldComplete(object[] _objs)
    {
        int _worldId = (int)_objs[0];
        // Ids at or past the list count are ignored.
        if (_worldId >= worldInfoList.Count)
        {
            return;
        }

        //更新到最大等级
        if (!Singleton<RefitMgr>.Instance.IsNotMaxUpgrade(_worldId)
            && !Singleton<BottomDataMgr>.Instance.IsNotMaxUpgrade(_worldId)
            && !Singleton<WaitingMgr>.Instance.IsNotMaxUpgrade(_worldId))
        {

        }
    }

    void OnClickStation(object[] _objs)
    {
        ClearTip();
    }

    void OnGoldChange(object[] _objs)
    {
        Refresh();
    }

    void OnGradeChange(object[] _objs)
    {
        Refresh();
    }

    void OnUnlockStation(object[] _objs)
    {
        Refresh();
        RefreshLastCanUseWorld();
    }

    void OnChooseStation(object[] _objs)
    {
        // The chosen id arrives from WorldInfo.TryChoose. It is saved, then states are recomputed
        // so the chosen world becomes InUse and the previous one Unlock, and the station window is
        // closed.
        WorldID = (int)_objs[0];
        Refresh();
        Singleton<WindowMgr>.Instance.CloseWindow<StationWindow>();
    }
    #endregion

    void ClearTip()
    {
        // Only worlds still waiting to be unlocked lose their tip, and the change is persisted per
        // world.
        foreach (var item in worldInfoList.Where(x => x.IsTip && x.State == StationState.CanUnlock))
        {
            item.IsTip = false;
        }
    }

    #region 数据
    void InitList()
    {
        worldInfoList.Clear();
        for (int i = 0; i < WORLD_COUNT; i++)
        {
            worldInfoList.Add(new WorldInfo(i));
        }
        Send.SendMsg(SendType.StationInfoChange);
    }

    void Refresh()
    {
        foreach (var item in worldInfoList)
        {
            item.Refresh();
        }
        // A single StationInfoChange broadcast follows once every world has been recomputed.
        Send.SendMsg(SendType.StationInfoChange);
    }

    public string GetIconName(int worldID)
    {
        return string.Format("flag_{0}", nameArr[worldID]);
    }

    public int WorldCount()
    {
        return WORLD_COUNT;
    }

    #endregion
    #region 解锁
    /// <summary>
    /// 只要有一个能解锁就提示
    /// </summary>
    /// <returns></returns>
    public bool IsCanUnlock()
    {
        //显示红点规则：
        //世界解锁的金额：世界X开始解锁-那么当玩家拥有世界X解锁金额的时候，就需要显示红点。
        //而且世界能解锁
        foreach (var item in worldInfoList.Where(x => x.CanUnlock()))
        {
            // Stops at the first world that CanUnlock accepts.
            return true;
        }
        return false;
    }

    public BigNumber GetTotalMinEarn()
    {
        BigNumber totalEarn = new BigNumber(null, 0);
        // Sums the per-minute earnings of Unlock and InUse worlds only.
        foreach (var item in worldInfoList.Where(x => x.State == StationState.Unlock || x.State == StationState.InUse))
        {
            totalEarn += item.GetWorldEarn();
        }
        return totalEarn;
    }

    public BigNumber GetWorldRewardGold()
    {
        return new BigNumber(TIP_WORLD_REWARD);
    }
    #endregion
    #region AutoRun

    /// <summary>
    /// 超级经理Update
    /// </summary>
    public void AutoRunData()
    {
        // Each call buys every world that is currently affordable, in id order, so one call can
        // unlock more than one world if gold allows.
        foreach (var item in worldInfoList)
        {
            item.TryUnlock();
        }
    }

    public float GetWorldCostMul(int _worldID)
    {
        // Any entry with a matching id means the id is a valid index, because ids equal positions;
        // any other id falls back to 1.
        foreach (var item in worldInfoList.Where(x => x.WorldID == _worldID))
        {
            return worldInfoList[_worldID].GetWorldCostMul();
        }
        return 1f;
    }

    public List<int> GetUnlockWorldIndexList()
    {
        List<int> worldIdList = new List<int>();
        foreach (var item in worldInfoList.Where(x => x.State == StationState.Unlock | x.State == StationState.InUse))
        {
            worldIdList.Add(item.WorldID);
        }
        return worldIdList;
    }
    #endregion

    #region 客车

    public long GetWorldCarMinCount(int worldID)
    {
        // The id is used as an index without a check, so it must be below the list count.
        return worldInfoList[worldID].GetCarMinCount();
    }

    #endregion

    void RefreshLastCanUseWorld()
    {
        // Overwrites the result while walking upward, so it ends on the highest unlocked id. World
        // 0 is forced unlocked on construction, so the result is at least 0.
        for (int i = 0; i < worldInfoList.Count; i++)
        {
            if (worldInfoList[i].IsUnlock)
            {
                lastCanUseWorldID = worldInfoList[i].WorldID;
            }
        }
    }
}

/// <summary>
/// Per-world state: unlock and reward progress saved under keys suffixed with the world id, plus
/// the passenger spawn timer and the car dispatch flag used during play.
/// </summary>
public class WorldInfo
{
    private const string SAVE_TIP_KEY = "Station_Tip";
    bool m_isTip;
    public bool IsTip
    {
        get => m_isTip;
        set
        {
            m_isTip = value;
            // Each world saves its tip under the key name with its id appended; the default of
            // true shows the tip until it is cleared.
            LocalSave.SetBool(SAVE_TIP_KEY + worldID, value);
        }
    }

    /// <summary>
    /// Seconds accumulated toward the next spawn; creatorHumanTime holds the randomised target.
    /// </summary>
    float curTime;
    bool isInitHuman;
    float creatorHumanTime;

    const float BASE_COST = 10000;
    const float COST_MUL = 1000;

    private const float TOTAL_CREATE_HUMAN_TIME = 15f;

    /// <summary>
    /// True when this world may send new cars. It is cleared on dispatch and set again by WorldMgr
    /// on DriveChange, and it starts true so the first check can dispatch.
    /// </summary>
    private bool m_isFinishDrive;
    public bool IsFinishDrive
    {
        get => m_isFinishDrive;
        set
        {
            m_isFinishDrive = value;
        }
    }
    public string StationName { get; private set; }

    public StationState State { get; private set; }
    private const string UNLOCK_KEY = "UnlockStationId";
    private bool m_isUnlock;
    public bool IsUnlock
    {
        get => m_isUnlock;
        set
        {
            m_isUnlock = value;
            LocalSave.SetBool(UNLOCK_KEY + worldID, value);
        }
    }

    private readonly int worldID;
    public int WorldID => worldID;
    string[] nameArr = { "America", "France", "England", "Canada", "Australia", "Germany", "China", "Barbados" };

    private const string PARK_REWARD_COUNT_KEY = "ParkRewardCount_";
    private int m_parkRewardCount;
    public int ParkRewardCount
    {
        get => m_parkRewardCount;
        set
        {
            m_parkRewardCount = value;
            LocalSave.SetInt(PARK_REWARD_COUNT_KEY + worldID, value);
        }
    }
    private int maxRewardCount = 3;

    public long rewardCoin = 50000;

    public WorldInfo(int _stationID)
    {
        worldID = _stationID;
        m_isFinishDrive = true;
        m_isTip = LocalSave.GetBool(SAVE_TIP_KEY + worldID, true);
        m_isUnlock = LocalSave.GetBool(UNLOCK_KEY + worldID, false);
        m_parkRewardCount = LocalSave.GetInt(PARK_REWARD_COUNT_KEY + worldID, 0);
        // World 0 starts with its reward count already at the cap, so HasReward never offers the
        // reward there.
        if (worldID == 0)
        {
            ParkRewardCount = maxRewardCount;
        }
        curTime = 0;

        // An id beyond the name table leaves StationName null and logs an error.
        if (nameArr.Length > worldID)
        {
            StationName = nameArr[worldID];
        }
        else
        {
            Debug.LogErrorFormat("StationID {0} is out of name arr", worldID);
        }
        // Computes the initial State, which reads WorldMgr.WorldID, so the manager's id must
        // already be loaded.
        Refresh();
    }

    #region 数据
    public void StartBattle()
    {
        // Sets a fresh randomised target, then spawns the initial crowd, then refreshes the state.
        creatorHumanTime = GetCreateTime();
        InitHuman();
        SetState();
    }

    public void Refresh()
    {
        SetState();
    }
    #endregion

    public void Update()
    {
        // Locked and unlockable worlds neither spawn passengers nor send cars.
        if (State != StationState.Unlock && State != StationState.InUse)
        {
            return;
        }
        UpdateCreatorHuman();
        UpdateCheckCreator();
    }

    #region 更新
    void UpdateCreatorHuman()
    {
        if (!isInitHuman)
        {
            return;
        }
        // Elapsed time is scaled by the world's speed, the DoubleSpeed bonus and the player's
        // click speed. For example, a combined factor of 2 reaches a 3-second target after 1.5
        // real seconds.
        curTime += Time.deltaTime * GetGlobalSpeed() * Singleton<PlayerMgr>.Instance.GetClickSpeed(true);
        if (curTime >= creatorHumanTime)
        {
            curTime = 0;
            creatorHumanTime = GetCreateTime();
            // Timed spawns pass false, while InitHuman's initial spawns pass true.
            Send.SendMsg(SendType.CreateHuman, worldID, false);
        }
    }
    //检测是否所有客车已发车
    void UpdateCheckCreator()
    {
        if (!IsFinishDrive)
        {
            return;
        }
        // Waits while any car of this world is still driving.
        if (Singleton<CarMgr>.Instance.GetDriveCarInfoList(WorldID).Count > 0)
        {
            return;
        }

        int bottomWaitSize = (int)Singleton<BottomDataMgr>.Instance.GetDatas(worldID).carData.GetAttribute();
        int actionWaitCount = Singleton<HumanMgr>.Instance.GetWaitHumanCount(worldID);
        // Sends as many cars as people are waiting, capped by car capacity. With 10 waiting and
        // capacity 6 it sends 6; with 3 waiting it sends 3; with none waiting it sends nothing and
        // leaves the flag set.
        bottomWaitSize = actionWaitCount < bottomWaitSize ? actionWaitCount : bottomWaitSize;
        if (bottomWaitSize <= 0)
        {
            return;
        }
        Send.SendMsg(SendType.DriveCars, WorldID, bottomWaitSize);
        IsFinishDrive = false;
    }
    /// <summary>
    /// 初始化站内人
    /// </summary>
    void InitHuman()
    {
        // Runs at most once per world instance, and only once the world is usable. Unlock calls it
        // again so a newly bought world gets its crowd.
        if (isInitHuman)
        {
            return;
        }
        if (State != StationState.Unlock && State != StationState.InUse)
        {
            return;
        }
        isInitHuman = true;
        // Unity's integer Random.Range excludes the upper bound, so with 20 max cars the crowd is
        // 4 to 9 people.
        int initHumanCount = UnityEngine.Random.Range(4, (int)(Singleton<CarMgr>.Instance.GetMaxCarCount(worldID) / 2f));
        for (int i = 0; i < initHumanCount; i++)
        {
            Send.SendMsg(SendType.CreateHuman, worldID, true);
        }
    }
    /// <summary>
    /// 获取生成时间
    /// </summary>
    /// <returns></returns>
    public float GetCreateTime()
    {
        float driftVal = 1f;
        float min = 0.8f;
        WaitData waitData = Singleton<WaitingMgr>.Instance.GetWaitData(WorldID);
        // For example, a customers attribute of 5 gives 15 / 5 = 3 seconds, shifted by a random
        // amount between -1 and 1. The result is then clamped to at least 0.8 seconds.
        float value = TOTAL_CREATE_HUMAN_TIME / waitData.customersInfo.GetAttribute() + UnityEngine.Random.Range(-driftVal, driftVal);
        value = value < min ? min : value;
        return value;
    }
    #endregion

    /// <summary>
    /// 已解锁或者为第一个郡，状态为InUse和Unlock
    /// 否则判断是否达到解锁等级
    /// 达到处于可解锁状态，否则处于Lock状态
    /// </summary>
    void SetState()
    {
        // World 0 is forced unlocked and the flag is persisted, so the first world needs no
        // purchase.
        if (IsUnlock || worldID == 0)
        {
            IsUnlock = true;
            State = Singleton<WorldMgr>.Instance.WorldID == worldID ? StationState.InUse : StationState.Unlock;
        }
        else
        {
            // For example, world 3 becomes unlockable at grade 150. The tip message is sent on
            // every refresh while IsTip stays set.
            if (Singleton<GradeMgr>.Instance.CurGrade >= GetUnlockLevel())
            {
                if (IsTip)
                {
                    Send.SendMsg(SendType.SetStationTip, true, WorldID);
                }
                State = StationState.CanUnlock;
            }
            else
            {
                State = StationState.Lock;
            }
        }
    }

    public int GetUnlockLevel()
    {
        return WorldMgr.WORLD_LEVEL * worldID;
    }

    public string GetCostDes()
    {
        if (State == StationState.Lock)
        {
            // Locked worlds show the required level instead of a price.
            return string.Format("{0} {1}", RefLanguage.GetValue("Lv"), GetUnlockLevel());
        }
        else
        {
            return string.Format("${0}", GetCost().ToRoundString());
        }
    }

    public string GetIconName(bool isLock)
    {
        return string.Format("flag_{0}", isLock ? "Lock" : StationName);
    }

    public string GetWorldName()
    {
        if (State == StationState.Lock)
        {
            return "???";
        }
        else
        {
            return RefLanguage.GetValue(StationName);
        }
    }

    public BigNumber GetCost()
    {
        // The exponent passed to ToolMgr.Pow is WorldID - 1, so world 1 uses exponent 0 and each
        // higher world adds one.
        return new BigNumber(BASE_COST * ToolMgr.Pow(COST_MUL, WorldID - 1));
    }

    public bool CanUnlock()
    {
        if (State != StationState.CanUnlock)
        {
            return false;
        }
        // Affordability is checked only for worlds already in CanUnlock.
        return Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(GetCost());
    }

    public void TryUnlock()
    {
        if (CanUnlock())
        {
            // Order matters here. Unlock's UnlockStation message is what refreshes State, and
            // TryChoose only sends ChooseStation once State reads Unlock. The collect window then
            // shows rewardCoin as the NewWorld amount.
            Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
            Unlock();
            TryChoose();
            BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.NewWorld, new BigNumber(rewardCoin));
            Singleton<WindowMgr>.Instance.OpenWindow<CollectWindow>();
        }
    }

    void Unlock()
    {
        IsUnlock = true;
        Send.SendMsg(SendType.UnlockStation);
        InitHuman();
    }

    public void TryChoose()
    {
        // Only an unlocked world that is not already in use can be chosen.
        if (State != StationState.Unlock)
            return;
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
        Send.SendMsg(SendType.ChooseStation, worldID);
    }

    float GetGlobalSpeed()
    {
        float bottomResult = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).speedData.GetAttribute();
        float mulResult = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.DoubleSpeed);

        // For example, a speed attribute of 1.5 with a DoubleSpeed value of 2 gives 3.
        return bottomResult * mulResult;
    }

    public long GetCarMinCount()
    {
        BottomDatas bottomDatas = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID);
        float speed = bottomDatas.speedData.GetAttribute();
        float capacity = bottomDatas.carData.GetAttribute();
        // timeMin is the base spawn interval, so peoplePerMin works out to 4 times speed, floored
        // at 1. For example, speed 2 and capacity 6 give 15 / 2 = 7.5 s and 8 people a minute, so
        // the result is 48 after truncation to long.
        float timeMin = TOTAL_CREATE_HUMAN_TIME / speed;
        double peoplePerMin = 60 / timeMin;
        peoplePerMin = peoplePerMin < 1 ? 1 : peoplePerMin;
        return (long)(capacity * peoplePerMin);
    }

    #region 公式-计算盈利
    /// <summary>
    /// Departures per minute from CarMgr are raised by the VIP share, then multiplied by per-car
    /// earnings; for example, 4 departures with a VIP value of 0.25 count as 5.
    /// </summary>
    public BigNumber GetWorldEarn()
    {
        //每分钟发车数
        float carPerMinute = Singleton<CarMgr>.Instance.GetMinuteEarnTimes(worldID)
            * (1 + Singleton<HumanMgr>.Instance.GetVipProb(worldID));
        //每辆车收益 * 每分钟发车数
        return Singleton<EarnMgr>.Instance.GetTimesEarn(worldID).Times(carPerMinute);
    }

    public string GetWorldEarnValue()
    {
        // Shown as "???" until the world is unlocked.
        return (State == StationState.Lock || State == StationState.CanUnlock) ? "???" : string.Format("${0}/{1}", GetWorldEarn().ToRoundString(), RefLanguage.GetValue("min"));
    }

    float GetCarCountMul()
    {
        return Singleton<CarMgr>.Instance.GetCarCountMul(worldID);
    }
    #endregion

    #region New

    //等级解锁进度
    public float GetUnlockProgress()
    {
        float curGrade = Singleton<GradeMgr>.Instance.CurGrade;
        float unlockGrade = GetUnlockLevel() - 1;
        curGrade -= 1;
        // Both grades are shifted down by one. At grade 50, world 2 (unlock level 100) gives 49 /
        // 99, which is shown as "Unlock 49%".
        return curGrade / unlockGrade;
    }

    public string GetUnlockProgressDes()
    {
        string progressStr = (GetUnlockProgress() * 100).ToString("0");
        return RefLanguage.GetValue("Unlock") + " " + progressStr + "%";
    }

    public float GetWorldCostMul()
    {
        // For example, a config multiplier of 0.5 gives 1 + 2 × 0.5 = 2 for world 2, while world 0
        // always gives 1.
        return 1 + (worldID * Singleton<JsonMgr>.Instance.CurJsonInfo.world_cost_multiplier);
    }
    #endregion

    #region 世界完成奖励
    public bool HasReward()
    {
        // The reward is still offered while fewer than three showings have been used.
        return ParkRewardCount < maxRewardCount;
    }

    public void HasShowReward(bool get)
    {
        if (get)
        {
            // Claiming exhausts the reward at once and pays rewardCoin in gold, while declining
            // uses up one of the three showings.
            ParkRewardCount = maxRewardCount;

            Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(rewardCoin), GoldType.Gold);
        }
        else
        {
            ParkRewardCount++;
        }
    }
    #endregion
}
