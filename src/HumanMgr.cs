/*
 * Owns every HumanInfo, grouped by world ID, and runs their movement while the battle is in the
 * Game state. Messages drive each human's lifecycle: CreateHuman reuses or adds an entering human,
 * HumanDrive moves waiting humans to WaitOuter, and RefreshOuterHuman sends the earliest of them
 * down the outer path. RemoveHumanInfo and the queue messages re-rank the entering queue.
 * RefreshEnterHuman sorts the list and gives each entering human a TargetTime that stops it short
 * of the path end according to its place. Capacity and queue length come from the world's
 * WaitingMgr attributes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HumanMgr : Singleton<HumanMgr>
{
    /// <summary>
    /// Number of time units for a full path; progress is MoveTime divided by this value.
    /// </summary>
    public const float MOVE_END_TIME = 25.0f;
    private const int INIT_HUMAN_COUNT = 4;
    /// <summary>
    /// SearchIndex wraps back to 0 once a new value would exceed this limit.
    /// </summary>
    private const long MAX_INDEX = 100000000000000;

    private long searchIndex;
    private int InitHumanCount;
    public long SearchIndex
    {
        get
        {
            return searchIndex;
        }
        set
        {
            if (value > MAX_INDEX)
            {
                value = 0;
            }
            searchIndex = value;
        }
    }

    /// <summary>
    /// Finished entries stay in their list with State None and an empty SearchKey, so
    /// CreateEnterHuman can reuse them.
    /// </summary>
    public Dictionary<int, List<HumanInfo>> humanInfoDic = new Dictionary<int, List<HumanInfo>>();

    public GameObject HumanInfoRoot = new GameObject("HumanInfoRoot");
    /// <summary>
    /// Rising counter given to each human that reaches the waiting room; humans with lower values
    /// leave first.
    /// </summary>
    public double outerIndex = 1.0f;

    #region
    public void Init()
    {
        InitHumanCount = INIT_HUMAN_COUNT;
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
        if (Singleton<BattleMgr>.Instance.state != BattleState.Game)
        {
            return;
        }
        foreach (var worldItem in humanInfoDic)
        {
            for (int i = 0; i < worldItem.Value.Count; i++)
            {
                worldItem.Value[i].Update();
            }
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.HumanDrive, OnHumanDrive);
        Send.RegisterMsg(SendType.CreateHuman, OnCreateHuman);
        Send.RegisterMsg(SendType.RemoveHumanInfo, OnRemoveHumanInfo);
        Send.RegisterMsg(SendType.RefreshHumanQueue, OnRefreshHumanQueue);
        Send.RegisterMsg(SendType.RefreshOuterHuman, OnRefreshOuterHuman);
        // This message is also bound to OnRefreshHumanQueue, and ClearMsg must unregister the same
        // pairs.
        Send.RegisterMsg(SendType.RefreshEnterHuman, OnRefreshHumanQueue);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.HumanDrive, OnHumanDrive);
        Send.UnregisterMsg(SendType.CreateHuman, OnCreateHuman);
        Send.UnregisterMsg(SendType.RemoveHumanInfo, OnRemoveHumanInfo);
        Send.UnregisterMsg(SendType.RefreshHumanQueue, OnRefreshHumanQueue);
        Send.UnregisterMsg(SendType.RefreshOuterHuman, OnRefreshOuterHuman);
        Send.UnregisterMsg(SendType.RefreshEnterHuman, OnRefreshHumanQueue);
    }


    private void OnRefreshHumanQueue(params object[] _objs)
    {
        int worldID = (int)_objs[0];
        RefreshEnterHuman(worldID);
    }
    private void OnHumanDrive(params object[] _objs)
    {
        int worldID = (int)_objs[0];
        // Up to count WaitDrive humans, in current list order, become WaitOuter. With count 2 and
        // three waiting, the first two in the list change.
        int count = (int)_objs[1];
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return;
        }
        foreach (var item in humanInfoDic[worldID])
        {
            if (count <= 0)
            {
                break;
            }
            if (item.State == HumanState.WaitDrive)
            {
                item.State = HumanState.WaitOuter;
                count = count - 1;
            }
        }
        RefreshEnterHuman(worldID);
        Send.SendMsg(SendType.WaitingInfoChange);
    }

    private void OnRemoveHumanInfo(params object[] _objs)
    {
        int worldID = (int)_objs[0];
        RefreshEnterHuman(worldID);
    }
    private void OnRefreshOuterHuman(params object[] _objs)
    {
        int worldID = (int)_objs[0];
        CreateOuterHuman(worldID);
    }
    private void OnCreateHuman(params object[] _objs)
    {
        int worldID = (int)_objs[0];
        bool isInit = (bool)_objs[1];
        int count = EnterHumanCount(worldID);
        // No new human is created while the number of Enter humans already reaches the queue
        // length attribute.
        if (count >= GetQueueCount(worldID))
        {
            return;
        }
        var initIndex = -1;
        // Only the first four init calls get an offset. InitHumanCount 4, 3, 2 and 1 gives
        // initIndex 0, 1, 2 and 3, which HumanInfo turns into a starting MoveTime of 1.0, 0.9, 0.8
        // and 0.7 of the target.
        if (InitHumanCount > 0 && isInit)
        {
            initIndex = INIT_HUMAN_COUNT - InitHumanCount;
            InitHumanCount--;
        }
        CreateEnterHuman(worldID, initIndex);
        if (worldID == Singleton<WorldMgr>.Instance.WorldID)
        {
            Send.SendMsg(SendType.CurrentHumanInfoChange);
        }
    }

    #region create human
    /// <summary>
    /// 初始创建enter阶段的human
    /// </summary>
    /// <param name="worldID"></param>
    private void CreateEnterHuman(int worldID,int initIndex = -1)
    {
        List<HumanInfo> worldList = new List<HumanInfo>();
        if (humanInfoDic.ContainsKey(worldID))
        {
            worldList = humanInfoDic[worldID];
        }
        HumanInfo humanInfo = null;
        // Takes the first free entry, one with State None and an empty key; if there is none, a
        // new entry is appended.
        foreach (var item in worldList.Where(x => x.State == HumanState.None && x.SearchKey == ""))
        {
            humanInfo = item;
            break;
        }
        if (humanInfo == null)
        {
            humanInfo = new HumanInfo(worldID);
            worldList.Add(humanInfo);
        }
        humanInfo.SetData(Singleton<PathMgr>.Instance.GetEnterPath(worldID), HumanState.Enter,true,initIndex);
        // Storing the list is needed when the world had no entry yet.
        humanInfoDic[worldID] = worldList;
        // Running this right after SetData gives the new human its TargetTime, and that is also
        // what applies its initIndex offset.
        RefreshEnterHuman(worldID);
    }
    /// <summary>
    /// 创建出站路径的human
    /// </summary>
    /// <param name="worldID"></param>
    private void CreateOuterHuman(int worldID)
    {
        List<HumanInfo> worldList = new List<HumanInfo>();
        if (humanInfoDic.ContainsKey(worldID))
        {
            worldList = humanInfoDic[worldID];
        }
        HumanInfo humanInfo = null;
        List<HumanInfo> waitOuters = new List<HumanInfo>();
        foreach (var item in worldList)
        {
            if (item.State == HumanState.WaitOuter)
            {
                waitOuters.Add(item);
            }
        }
        foreach (var item in waitOuters)
        {
            if (humanInfo == null)
            {
                humanInfo = item;
            }
            else
            {
                // The strict less-than keeps the earlier entry in list order when OuterIndex
                // values are equal.
                if (item.OuterIndex < humanInfo.OuterIndex)
                {
                    humanInfo = item;
                }
            }
        }
        // With no WaitOuter human, a fresh one is created, so an outer walker still appears.
        if (humanInfo == null)
        {
            humanInfo = new HumanInfo(worldID);
            worldList.Add(humanInfo);
        }

        if (Singleton<PathMgr>.Instance.GetOuterPath(worldID) != null)
        {
            humanInfo.SetData(Singleton<PathMgr>.Instance.GetOuterPath(worldID), HumanState.Outer,false);
            // SetData was called with no initIndex (-1), so this only sets the target and MoveTime
            // stays 0.
            humanInfo.TargetTime = MOVE_END_TIME;
            humanInfoDic[worldID] = worldList;
            return;
        }
        Debug.LogError("path is null!");
    }
    #endregion
    private void AddHuman(int worldID, HumanInfo _humanInfo)
    {
        List<HumanInfo> worldList = new List<HumanInfo>();
        if (!worldList.Contains(_humanInfo))
        {
            if (worldID == Singleton<WorldMgr>.Instance.WorldID)
            {
                worldList.Add(_humanInfo);
            }
            else
            {
                Debug.LogErrorFormat("Add human info is already contain key : {0}", worldID);
            }
        }
        else
        {
            worldList = humanInfoDic[worldID];
        }
    }
    private void RemoveHuman(int worldID, HumanInfo _humanInfo)
    {
        List<HumanInfo> list;
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return;
        }
        list = humanInfoDic[worldID];
        if (list.Contains(_humanInfo))
        {
            list.Remove(_humanInfo);
        }
        else
        {
            Debug.LogErrorFormat("Remove human info is not contain key : {0}", worldID);
        }
    }

    /// <summary>
    /// 刷新进站panel..用于human需要重新创建时
    /// </summary>
    /// <param name="worldID"></param>
    private void RefreshEnterHuman(int worldID)
    {
        List<HumanInfo> list;
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return;
        }
        list = humanInfoDic[worldID];
        // Sorting first puts active humans ahead, so the earliest Enter entry in the list is the
        // queue head.
        SortHumanList(worldID);

        int count = 0;
        bool bFirst = true;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].State == HumanState.Enter)
            {
                // Example with three Enter humans, room to wait and a free car: the head gets 25
                // and count becomes 1, the next gets 24.5 with moveIndex 1, and the last gets 24
                // with moveIndex 2. Without room, the head goes through the else branch, still
                // gets 25 and has moveIndex 0, so the targets are the same.
                if (bFirst && !IsFull(worldID) && Singleton<CarMgr>.Instance.IsEmptyDriveCar(worldID))
                {
                    list[i].TargetTime = MOVE_END_TIME;
                    bFirst = false;
                    count++;
                }
                else
                {
                    bFirst = false;
                    float timeRatio = 0.5f;
                    list[i].TargetTime = MOVE_END_TIME - (count * timeRatio);
                    list[i].moveIndex = count;
                    count++;
                }
            }
        }
    }

    #endregion

    public List<HumanInfo> GetCurrentInfoList()
    {
        var worldID = Singleton<WorldMgr>.Instance.WorldID;
        if (!humanInfoDic.ContainsKey(worldID))
        {
            // Callers must handle null when the current world has no list yet.
            return null;
        }
        return humanInfoDic[worldID];
    }

    public int EnterHumanCount(int worldID)
    {
        int result = 0;
        List<HumanInfo> list = new List<HumanInfo>();
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return result;
        }
        list = humanInfoDic[worldID];
        foreach (var item in list.Where(x => x.State == HumanState.Enter))
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// 获取等待状态的一个human
    /// </summary>
    /// <returns></returns>
    public HumanInfo GetWaitCarHuman(int worldID)
    {
        HumanInfo result = null;
        List<HumanInfo> list;
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return null;
        }
        list = humanInfoDic[worldID];
        // Walks the whole list, so the last WaitDrive entry in list order is returned, or null if
        // there is none.
        foreach (HumanInfo item in list)
        {
            if (item.State == HumanState.WaitDrive)
            {
                result = item;
            }
        }
        return result;
    }
    /// <summary>
    /// 获取等候房人数
    /// </summary>
    /// <param name="worldID"></param>
    /// <returns></returns>
    public int GetWaitHumanCount(int worldID)
    {
        int result = 0;
        List<HumanInfo> list = new List<HumanInfo>();
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return result;
        }
        list = humanInfoDic[worldID];
        foreach (var item in list.Where(x => x.State ==HumanState.WaitDrive))
        {
            result++;
        }

        return result;
    }

    /// <summary>
    /// Enter、WaitDrive、Outer状态的排在前面，其余排在后面
    /// </summary>
    /// <param name="worldID"></param>
    private void SortHumanList(int worldID)
    {
        List<HumanInfo> list;
        if (!humanInfoDic.ContainsKey(worldID))
        {
            return;
        }
        list = humanInfoDic[worldID];
        // Bubble passes that only swap an inactive entry with an active one just after it. Active
        // entries (Enter, WaitDrive, Outer) move forward, and the order inside each group stays
        // the same; None and WaitOuter count as inactive.
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = 0; j < list.Count - 1 - i; j++)
            {
                HumanInfo current = list[j];
                HumanInfo next = list[j + 1];
                if (current.State != HumanState.Enter && current.State != HumanState.WaitDrive && current.State != HumanState.Outer)
                {
                    if (next.State == HumanState.Enter || next.State == HumanState.WaitDrive || next.State == HumanState.Outer)
                    {
                        HumanInfo temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                    }
                }
            }
        }
    }

    public float GetMaxHumanCount(int worldID)
    {
        return Singleton<WaitingMgr>.Instance.GetWaitData(worldID).capacityInfo.GetAttribute();
    }
    public string GetCurHumanCountDes()
    {
        int worldId = Singleton<WorldMgr>.Instance.WorldID;
        // Shows waiting count over capacity; for example, 3 waiting with capacity 10 gives "3/10".
        return string.Format("{0}/{1}", GetWaitHumanCount(worldId), GetMaxHumanCount(worldId));
    }

    #region 产生vip

    public bool IsCreateVip(int worldID)
    {
        return ToolMgr.Probability(GetVipProb(worldID));
    }
    public float GetVipProb(int worldID)
    {
        return Singleton<WaitingMgr>.Instance.GetWaitData(worldID).QueueInfo.GetAttribute();
    }
    #endregion

    #region queue

    public bool IsFull(int worldID)
    {
        // Compares against the float capacity, so 10 waiting with a capacity of 10 counts as full.
        return GetWaitHumanCount(worldID) >= GetMaxHumanCount(worldID);
    }

    public int GetQueueCount(int worldID)
    {
        // The cast truncates the float attribute, so 4.9 allows 4 entering humans.
        return (int)Singleton<WaitingMgr>.Instance.GetWaitData(worldID).QueueInfo.GetAttribute();
    }

    #endregion
}
