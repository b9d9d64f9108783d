/*
 * Manages a timed boost. UltraTime counts down each frame while ultra_enable is set in the current
 * JSON config and time remains, and every change is clamped at zero, broadcast and saved. The
 * first purchase is free and adds ultra_free_time; later purchases spend ultra_cost diamonds for
 * ultra_time. The cost is reread when JSON loading finishes.
 */
using UnityEngine;
public class UltraMgr : Singleton<UltraMgr>
{
    bool m_firstUltra;
    public bool FirstUltra
    {
        get { return m_firstUltra; }
        set
        {
            this.m_firstUltra = value;
            LocalSave.SetBool(FIRST_ULTRA, value);
        }
    }
    const string ULTRA_TIME = "ULTRA_TIME";
    float m_ultraTime;
    public float UltraTime
    {
        get { return m_ultraTime; }
        set
        {
            // Negative values are clamped, so 0.01 left minus a 0.016 frame gives 0 and ends the
            // boost. The setter also broadcasts and saves on every countdown frame.
            m_ultraTime = value < 0 ? 0 : value;
            Send.SendMsg(SendType.UltraTimeChange, m_ultraTime);// 变化发消息
            LocalSave.SetFloat(ULTRA_TIME, m_ultraTime);
        }
    }
    public void Init()
    {
        // The default of true lets a fresh save get the free first boost.
        m_firstUltra = LocalSave.GetBool(FIRST_ULTRA, true);
        m_ultraTime = LocalSave.GetFloat(ULTRA_TIME);
        SetCost();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void Update()
    {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_enable)
        {
            return;
        }

        if (!IsActiveUltra())
        {
            return;
        }
        UltraTime -= Time.deltaTime;
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
    }

    private void OnJsonFinish(object[] _objs)
    {
        SetCost();
    }
    BigNumber costNum = new BigNumber();
    void SetCost()
    {
        costNum.SetNumber(Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_cost) ;
    }
    public bool IsActiveUltra()
    {
        return UltraTime > 0;
    }
    public bool CanBuy()
    {
        if (FirstUltra)
        { // 第一次可以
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
        // The free flag is cleared and saved before time is added, so the free purchase happens
        // once.
        if (FirstUltra)
        { // 第一次加速
            FirstUltra = false;
            UltraTime += Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_free_time;
            return;
        }
        Singleton<CurrencyMgr>.Instance.MinusGold(costNum, GoldType.Diamond);
        UltraTime += Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_time;
    }
    string FIRST_ULTRA = "FIRST_ULTRA";
}
