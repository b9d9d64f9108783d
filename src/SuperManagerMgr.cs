/*
 * Keeps a persisted countdown during which the super manager plays for the player. Each frame,
 * while the config flag allows it and time remains, it subtracts the frame time and calls
 * AutoRunData on eight other managers. Time is bought with diamonds at a config-driven price,
 * which is reloaded when JsonFinish arrives. The first purchase is free and grants the config's
 * free duration instead.
 */
using UnityEngine;

public class SuperManagerMgr : Singleton<SuperManagerMgr>
{
    private string FIRST_SUPER_MGR = "FIRST_SUPER_MGR";
    private bool m_firstSuperMgr;
    public bool FirstSuperMgr
    {
        get => m_firstSuperMgr;
        set
        {
            m_firstSuperMgr = value;
            LocalSave.SetBool(FIRST_SUPER_MGR, value);
        }
    }


    private BigNumber costNum = new BigNumber(null, 0);
    private const string SUPER_MANAGER_TIME = "SUPER_MANAGER_TIME";
    private float m_superMgrTime;
    public float SuperMgrTime
    {
        get => m_superMgrTime;
        set
        {
            // Clamps at zero so the timer never stores a negative value. Every change is broadcast
            // with SuperMgrTimeChange and persisted.
            m_superMgrTime = value < 0 ? 0 : value;
            Send.SendMsg(SendType.SuperMgrTimeChange, m_superMgrTime);
            LocalSave.SetFloat(SUPER_MANAGER_TIME, m_superMgrTime);
        }
    }

    public void Init()
    {
        m_firstSuperMgr = LocalSave.GetBool(FIRST_SUPER_MGR, true);
        m_superMgrTime = LocalSave.GetFloat(SUPER_MANAGER_TIME, 0);
        SetCost();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void Update()
    {
        // With the feature switched off in config, the timer stays frozen and nothing auto-runs.
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_enable)
        {
            return;
        }
        if (!IsActiveSuperMgr())
        {
            return;
        }
        // The decrement happens before the auto-runs, so the frame that brings the time to zero
        // still runs them once.
        SuperMgrTime -= Time.deltaTime;
        Singleton<RefitMgr>.Instance.AutoRunData();
        Singleton<BottomDataMgr>.Instance.AutoRunData();
        Singleton<WaitingMgr>.Instance.AutoRunData();
        Singleton<GradeMgr>.Instance.AutoRunData();
        Singleton<SaboteurMgr>.Instance.AutoRunData();
        Singleton<OrderMgr>.Instance.AutoRunData();
        Singleton<PlayerMgr>.Instance.AutoRunData();
        Singleton<BonusMgr>.Instance.AutoRunData();
    }

    #region 消息
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
    }

    void OnJsonFinish(object[] _objs)
    {
        SetCost();
    }
    #endregion
    void SetCost()
    {
        costNum.SetNumber(Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_cost);
    }

    public bool IsActiveSuperMgr()
    {
        return SuperMgrTime > 0;
    }
    public bool CanBuy()
    {
        // The first purchase skips the diamond check entirely.
        if (FirstSuperMgr)
        {
            return true;
        }
        return Singleton<CurrencyMgr>.Instance.IsEnoughGold(costNum, GoldType.Diamond);
    }

    public void TryBuy()
    {
        if (!CanBuy())
        {
            return;
        }
        if (FirstSuperMgr)
        {
            FirstSuperMgr = false;
            // Time is added to whatever remains, so buying during an active period extends it; the
            // paid branch does the same.
            SuperMgrTime += Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_free_time;
        }
        else
        {
            Singleton<CurrencyMgr>.Instance.MinusGold(costNum, GoldType.Diamond);
            SuperMgrTime += Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_time;
        }
    }
}
