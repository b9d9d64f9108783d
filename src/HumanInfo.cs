/*
 * Holds the logical state of one human in a world and moves a hidden GameObject along a
 * PathCreator path so that a view can copy its transform. HumanMgr creates or reuses these
 * objects, calls SetData to give a path and state, then sets TargetTime, and calls Update every
 * frame. Progress is MoveTime divided by HumanMgr.MOVE_END_TIME. Reaching the end of the enter
 * path can turn the human into WaitDrive, and reaching the end of the outer path clears it and
 * sends RemoveHumanInfo.
 */
using PathCreation;
using UnityEngine;

public class HumanInfo
{
    public bool IsVip { get; private set; }
    /// <summary>
    /// 处于外部时的索引
    /// </summary>
    public double OuterIndex { get; set; } = -1;

    public GameObject humanInfoGo;
    private PathCreation.PathCreator pathCreator;
    /// <summary>
    /// Queue offset that the TargetTime setter uses once; -1 means no offset is pending, and
    /// SetData replaces it.
    /// </summary>
    private float initIndex = 0;

    public bool IsStopMove
    {
        get;
        set;
    }
    #region moveIndex
    /// <summary>
    /// Queue slot that HumanMgr.RefreshEnterHuman sets and that HumanItemView copies each frame.
    /// </summary>
    public int moveIndex = 0;
    #endregion

    #region searchKey
    /// <summary>
    /// An empty key marks a free entry. HumanMgr reuses entries whose State is None and whose key
    /// is empty, and HumanItemView releases itself when it sees the key become empty.
    /// </summary>
    private string m_searchKey = "";
    private const string SEARCH_KEY = "Human";
    public string SearchKey
    {
        get
        {
            return m_searchKey;
        }
        set
        {
            m_searchKey = value;
        }
    }
    #endregion

    #region 进入和外移是公用时间，并且是以moveTime目标值设定的时间

    private float m_targetTime;
    public float TargetTime
    {
        get
        {
            return m_targetTime;
        }
        set
        {
            m_targetTime = value;
            // Applies the pending start offset only once. For example, initIndex 2 with a target
            // of 25 sets MoveTime to 25 × (1 − 0.2) = 20, which is progress 0.8, so early humans
            // begin partway along the path; later sets change only the target.
            if (initIndex != -1)
            {
                var timeIndex = 1 - initIndex * 0.1f;
                MoveTime = m_targetTime * timeIndex;
                initIndex = -1;
            }
        }
    }
    private float m_moveTime;
    public float MoveTime
    {
        get
        {
            return m_moveTime;
        }
        set
        {
            m_moveTime = value;
        }
    }
    #endregion

    #region --- State
    private HumanState state;

    public HumanState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }
    #endregion 

    readonly private int worldID;
    public int WorldID
    {
        get
        {
            return worldID;
        }
    }

    #region cash
    private EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Stop;
    private float moveSpeed = 1.5f;
    #endregion

    public HumanInfo(int _worldID)
    {
        worldID = _worldID;
        humanInfoGo = new GameObject("HumanInfoGO_" + worldID);
        humanInfoGo.transform.SetParent(Singleton<HumanMgr>.Instance.HumanInfoRoot.transform);
        IsStopMove = true;
        IsVip = false;
    }

    public void SetData(PathCreation.PathCreator _pathCreator, HumanState _humanState,bool _isEnter,float _initIndex = -1)
    {
        if (_isEnter)
        {
            // Only entering humans get a new key, built from the manager's shared counter; outer
            // humans keep whatever key they already had.
            SearchKey = SEARCH_KEY+Singleton<HumanMgr>.Instance.SearchIndex;
            Singleton<HumanMgr>.Instance.SearchIndex++;
        }
        pathCreator = _pathCreator;
        initIndex = _initIndex;
        // With a null path, State and MoveTime keep their old values, and Update keeps IsStopMove
        // true.
        if (pathCreator==null)
        {
            return;
        }
        // Restarts at the path start. The TargetTime set after this call may then move it forward
        // by the initIndex offset.
        MoveTime = 0;
        State = _humanState;
    }
    public void ClearData()
    {
        pathCreator = null;
        State = HumanState.None;
        IsStopMove = true;
        // The message lets HumanMgr re-rank the remaining entering humans. The key is cleared only
        // after sending, so the message still carries it.
        Send.SendMsg(SendType.RemoveHumanInfo, WorldID, SearchKey);
        SearchKey = "";
    }

    #region update
    public void Update()
    {
        if (pathCreator != null)
        {
            if (state == HumanState.Enter || state == HumanState.Outer)
            {
                // MoveTime grows until it reaches TargetTime, and the last frame can overshoot by
                // one step. A human whose TargetTime is below MOVE_END_TIME therefore halts short
                // of the path end.
                if (MoveTime < TargetTime)
                {
                    MoveTime += Time.smoothDeltaTime * GetHumanSpeed();
                    IsStopMove = false;
                }
                else
                {
                    IsStopMove = true;
                }
                // EndOfPathInstruction.Stop clamps progress above 1 to the final point of the
                // path.
                humanInfoGo.transform.position = pathCreator.path.GetPoint(GetMoveProgress(), endOfPathInstruction);
                humanInfoGo.transform.rotation = pathCreator.path.GetRotation(GetMoveProgress(), endOfPathInstruction);
                if (GetMoveProgress() >= 1)
                {
                    if (state == HumanState.Enter)
                    {
                        // If the waiting room is full or no drive car is empty, the human stays
                        // Enter at the path end and this check repeats every frame.
                        if (!Singleton<HumanMgr>.Instance.IsFull(worldID) && Singleton<CarMgr>.Instance.IsEmptyDriveCar(WorldID))
                        {
                            state = HumanState.WaitDrive;
                            OuterIndex = Singleton<HumanMgr>.Instance.outerIndex;
                            Singleton<HumanMgr>.Instance.outerIndex++;
                            Send.SendMsg(SendType.WaitingInfoChange);
                        }
                    }
                    else if (state == HumanState.Outer)
                    {
                        ClearData();
                    }
                }
            }
            else
            {
                IsStopMove = true;
            }
        }
        else
        {
            IsStopMove = true;
        }
    }
    #endregion

    public float GetMoveProgress()
    {
        // With MOVE_END_TIME 25, a MoveTime of 12.5 gives progress 0.5.
        return MoveTime / HumanMgr.MOVE_END_TIME;
    }

    public float GetHumanSpeed()
    {

        /*
         这个参数会影响到很多，其中有些是显示的数据，在界面UI上显示，会与实际结果有不同。如果需要在UI上显示与实际值相同的数据，
         那么就需要把根据调整后的值，相应地调整UI上应该显示的值。
         human View倍数，角色游玩速度
         */
        float worldSpeedRatio = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).speedData.GetAttribute();
        float doubleRatio = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.DoubleSpeed);
        float clickRatio = Singleton<PlayerMgr>.Instance.GetClickSpeed(false);
        // With every ratio at 1 this is 1.5, so a full path of 25 units takes about 16.7 seconds.
        float realSpeed = moveSpeed * worldSpeedRatio * doubleRatio * clickRatio;
        return realSpeed;
    }
}
