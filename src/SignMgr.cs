/*
 * Runs the sign-in track from two saved values: SignDay, the number of days signed, and
 * CanSignToday, whether the next day is open. OnRefreshDaily opens a day, and TrySign pays for it
 * and closes it. After either change, RefreshState turns the two values into each SignInfo's state
 * and SignDayChange notifies listeners. Init must run before use, and Clear removes the
 * RefreshDaily listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 每日签到：按 RefSign 的顺序一天签一格。新的一天（RefreshDaily）开放下一格；
/// 钻石格发 RewardNum × mul 钻石，皮肤格把第 RewardNum 号皮肤升 mul 级。
/// </summary>
public class SignMgr : Singleton<SignMgr>
{
    private const string SIGN_DAY_KEY = "Sign_Day";            // 已签到的天数
    private const string CAN_SIGN_TODAY_KEY = "Sign_Can_Today"; // 今天的格子是否已开放且未签

    public List<SignInfo> signInfoList = new List<SignInfo>();

    private int m_signDay;
    private int SignDay
    {
        get => m_signDay;
        set
        {
            m_signDay = value;
            LocalSave.SetInt(SIGN_DAY_KEY, value);
        }
    }

    private bool m_canSignToday;
    private bool CanSignToday
    {
        get => m_canSignToday;
        set
        {
            m_canSignToday = value;
            LocalSave.SetBool(CAN_SIGN_TODAY_KEY, value);
        }
    }

    /// <summary>
    /// Starts at -1, which no cast time can equal, so the first Update always sends a tick.
    /// </summary>
    private int lastLeftSecond = -1;

    /// <summary>
    /// 距离下一天（本地时间零点）的剩余时间
    /// </summary>
    public string NextDayTimeDes => ToolMgr.FormatTime(GetNextDayLeftTime());

    public void Init()
    {
        m_signDay = LocalSave.GetInt(SIGN_DAY_KEY, 0);
        m_canSignToday = LocalSave.GetBool(CAN_SIGN_TODAY_KEY, false);
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    /// <summary>
    /// Sends NewSignDayTimeChange once a second for the countdown.
    /// </summary>
    public void Update()
    {
        // The seconds are cut to whole numbers, so 59.7 and 59.2 both give 59 and the message goes
        // out once per second.
        int leftSecond = (int)GetNextDayLeftTime();
        if (leftSecond != lastLeftSecond)
        {
            lastLeftSecond = leftSecond;
            Send.SendMsg(SendType.NewSignDayTimeChange);
        }
    }

    private void InitMsg()
    {
        Send.RegisterMsg(SendType.RefreshDaily, OnRefreshDaily);
    }

    private void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RefreshDaily, OnRefreshDaily);
    }

    private void OnRefreshDaily(object[] _objs)
    {
        // Once every day is signed, no new day is opened.
        if (IsMaxSignDay())
        {
            return;
        }
        // A missed day is not skipped: the same next day stays open, and a second RefreshDaily
        // before signing changes no state.
        CanSignToday = true;
        RefreshState();
        Send.SendMsg(SendType.SignDayChange);
    }

    private void InitList()
    {
        signInfoList.Clear();
        // Days are listed in cacheMap order, so SignDay counts list positions, not DayID values.
        foreach (var item in RefSign.cacheMap.Values)
        {
            signInfoList.Add(new SignInfo(item));
        }
        RefreshState();
    }

    // Days before SignDay are signed; day SignDay is open once its day has come.
    private void RefreshState()
    {
        // With SignDay 2 and CanSignToday true, days 0 and 1 are Signed, day 2 is CanSign and the
        // rest are SignLock.
        for (int i = 0; i < signInfoList.Count; i++)
        {
            if (i < SignDay)
            {
                signInfoList[i].signState = SignState.Signed;
            }
            else if (i == SignDay && CanSignToday)
            {
                signInfoList[i].signState = SignState.CanSign;
            }
            else
            {
                signInfoList[i].signState = SignState.SignLock;
            }
        }
    }

    public bool HasCanSign()
    {
        return signInfoList.Any(x => x.signState == SignState.CanSign);
    }

    public bool IsMaxSignDay()
    {
        return SignDay >= signInfoList.Count;
    }

    /// <summary>
    /// Signs the open day with the reward times mul (1, or 2 after an ad) and shows it in
    /// SignTipWindow; any other day is ignored.
    /// </summary>
    public void TrySign(SignInfo info, int mul)
    {
        if (info == null || info.signState != SignState.CanSign)
        {
            return;
        }
        BigNumber reward;
        if (info.refSign.SignType == SignType.Diamond)
        {
            // RewardNum 50 with mul 2 pays 100 diamonds.
            reward = new BigNumber(info.refSign.RewardNum * mul);
            Singleton<CurrencyMgr>.Instance.AddGold(reward, GoldType.Diamond);
        }
        else
        {
            // On a skin day the shown reward is only the level count; the skin goes out through
            // AddSignSkin with its index and mul.
            reward = new BigNumber(mul);
            Send.SendMsg(SendType.AddSignSkin, info.refSign.RewardNum, mul);
        }

        // Counting the day and closing it before RefreshState marks this day Signed and keeps the
        // next day locked until RefreshDaily.
        SignDay++;
        CanSignToday = false;
        RefreshState();
        Send.SendMsg(SendType.SignDayChange);

        Singleton<WindowMgr>.Instance.OpenWindow<SignTipWindow>();
        BaseWindowWrapper<SignTipWindow>.Instance.SetData(info, reward);
    }

    private float GetNextDayLeftTime()
    {
        // Seconds until the next local midnight, so at 23:59:30 this is 30.
        return (float)(DateTime.Now.Date.AddDays(1) - DateTime.Now).TotalSeconds;
    }
}
