/*
 * Runs the reward wheel: each RefSpin row becomes a SpinInfo with a matching weight, a slot is
 * picked by weighted chance, and the reward is applied when a RewardSpinResult message arrives.
 * Free spins are capped per day, run through an ad callback and are reset by the RefreshDaily
 * message. Paid spins cost diamonds, except the very first one, which is free and always lands on
 * a Gold slot. Gold rewards pay out the amount cached in spinNum by GetSpinGoldNum, so that call
 * must come before the reward is applied for the payout and its label to match. Init must run
 * before use, and Clear unregisters its handlers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpinMgr : Singleton<SpinMgr>
{
    /// <summary>
    /// Gold amount last fetched by GetSpinGoldNum; GetSpinReward pays it out and
    /// SpinInfo.GetRewardData displays it.
    /// </summary>
    public BigNumber spinNum = new BigNumber(null, 0);

    private const int MAX_DAILY_FREE = 6;
    public const int DIAMOND_COST = 50;
    public List<SpinInfo> spinInfoList = new List<SpinInfo>();
    /// <summary>
    /// Weights are kept in the same order as spinInfoList, so the index ToolMgr.Probability returns
    /// selects the matching SpinInfo.
    /// </summary>
    private List<int> weightList = new List<int>();
    /// <summary>
    /// At 60 degrees per slot, a full turn holds six equal slots.
    /// </summary>
    public const float SINGLE_AREA_ANGLE = 60f;

    private const string DAILY_FREE_COUNT = "DAILY_FREE_COUNT";
    private int m_dailyFreeCount;
    public int DailyFreeCount
    {
        get => m_dailyFreeCount;
        // Each change is persisted and broadcast as DailyFreeCountChange, so the count survives
        // restarts.
        set
        {
            m_dailyFreeCount = value;
            LocalSave.SetInt(DAILY_FREE_COUNT, value);
            Send.SendMsg(SendType.DailyFreeCountChange);
        }
    }

    private string FIRST_SPIN = "FIRST_SPIN";
    private bool m_firstSpin;
    public bool FirstSpin
    {
        get => m_firstSpin;
        set
        {
            m_firstSpin = value;
            LocalSave.SetBool(FIRST_SPIN, value);
        }
    }

    public void Init()
    {
        // A new player starts with the free first spin still available and no daily free spins
        // used.
        m_firstSpin = LocalSave.GetBool(FIRST_SPIN, true);
        m_dailyFreeCount = LocalSave.GetInt(DAILY_FREE_COUNT, 0);
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.RegisterMsg(SendType.RewardSpinResult, OnRewardSpinResult);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.UnregisterMsg(SendType.RewardSpinResult, OnRewardSpinResult);
    }

    void OnRewardSpinResult(object[] _objs)
    {
        // The message carries the won RefSpin as its first argument.
        GetSpinReward((RefSpin)_objs[0]);
    }

    void OnRefreshDaily(object[] _objs)
    {
        ResetDaily();
    }

    public void InitList()
    {
        spinInfoList.Clear();
        foreach (RefSpin item in RefSpin.cacheMap.Values)
        {
            spinInfoList.Add(new SpinInfo(item));
            weightList.Add(item.Weight);
        }
    }

    public SpinInfo TryFreeUnlock()
    {
        // When no free spins remain today, nothing happens. Otherwise the spin itself runs later
        // in Reward, which is handed to ShowAd as its callback. This method returns null in both
        // branches.
        if (IsDailyFree())
        {
            Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", Reward, null);
        }
        return null;
    }

    void Reward()
    {
        // The slot is picked before the spin is counted, then the result is broadcast as
        // RewardSpin so the wheel can show it.
        var spinInfo = SpinResult();
        DailyFreeCount++;
        Send.SendMsg(SendType.RewardSpin, spinInfo);
    }

    public SpinInfo TryDiamondUnLock()
    {
        SpinInfo spinInfo = null;
        // The first diamond spin costs nothing and is forced onto a Gold slot. The flag is then
        // cleared so later spins charge.
        if (FirstSpin)
        {
            spinInfo = SpinResult(true);
            FirstSpin = false;
            return spinInfo;
        }
        // Deducts 50 diamonds. If MinusGold reports failure, no slot is picked and null is
        // returned.
        if (Singleton<CurrencyMgr>.Instance.MinusGold(new BigNumber(DIAMOND_COST), GoldType.Diamond))
        {
            spinInfo = SpinResult();
        }
        return spinInfo;
    }

    public bool IsDiamondEnough()
    {
        return Singleton<CurrencyMgr>.Instance.IsEnoughGold(new BigNumber(DIAMOND_COST), GoldType.Diamond);
    }

    public BigNumber GetSpinGoldNum()
    {
        spinNum = Singleton<BonusMgr>.Instance.GetShowFlyNum();
        return spinNum;
    }

    SpinInfo SpinResult(bool isFree = false)
    {
        // Returns the first Gold entry in table order. If the table has no Gold entry, it falls
        // through to a normal weighted pick.
        if (isFree)
        {
            foreach (var item in spinInfoList.Where(x => x.refSpin.RewardType == RewardType.Gold))
            {
                return item;
            }
        }
        var index = ToolMgr.Probability(weightList);
        return spinInfoList[index];
    }

    void GetSpinReward(RefSpin refSpin)
    {
        switch (refSpin.RewardType)
        {
            case RewardType.Speed:
                Send.SendMsg(SendType.RewardBonus, BonusType.DoubleSpeed);
                break;
            case RewardType.DoubleGold:
                Send.SendMsg(SendType.RewardBonus, BonusType.DoubleGold);
                break;
            case RewardType.Exp:
                Send.SendMsg(SendType.RewardBonus, BonusType.DoubleExp);
                break;
            case RewardType.Gold:
                // Pays the cached spinNum, not a value from the table row.
                Singleton<CurrencyMgr>.Instance.AddGold(spinNum, GoldType.Gold);
                break;
            case RewardType.Diamond:
                var diamondResult = new BigNumber(refSpin.RewardNum);
                Singleton<CurrencyMgr>.Instance.AddGold(diamondResult, GoldType.Diamond);
                break;
        }
    }

    #region Daily
    public bool IsDailyFree()
    {
        // With a cap of 6, counts 0 through 5 still allow a free spin.
        return DailyFreeCount < MAX_DAILY_FREE;
    }

    public string ProgressDailyFree()
    {
        // Shows spins left over the cap; for example, DailyFreeCount 2 gives "(4/6)".
        return string.Format("({0}/{1})", MAX_DAILY_FREE - DailyFreeCount, MAX_DAILY_FREE);
    }

    public string GetNextFreeDes()
    {
        return Singleton<TimeMgr>.Instance.GetNextDayInterval();
    }

    void ResetDaily()
    {
        // Goes through the property so the reset is persisted and broadcast.
        DailyFreeCount = 0;
    }
    #endregion
}

/// <summary>
/// Pairs one RefSpin row with the label and icon the wheel shows for it.
/// </summary>
public class SpinInfo
{
    public RefSpin refSpin;
    public SpinInfo(RefSpin _refSpin)
    {
        refSpin = _refSpin;
    }

    public RewardData GetRewardData()
    {
        var str = "";
        var numStr = "";
        var iconName = "";
        // The three timed bonuses all show BonusMgr.TOTAL_BONUS_TIME as their duration. Gold shows
        // the manager's cached spinNum, and Diamond shows the row's RewardNum.
        switch (refSpin.RewardType)
        {
            case RewardType.Speed:
                str = "Double Speed";
                iconName = "BonusSpeedBig";
                numStr = string.Format("+ {0}s", BonusMgr.TOTAL_BONUS_TIME);
                break;
            case RewardType.DoubleGold:
                str = "Double Gold";
                iconName = "BonusGoldBig";
                numStr = string.Format("+ {0}s", BonusMgr.TOTAL_BONUS_TIME);
                break;
            case RewardType.Exp:
                str = "Double Exp";
                iconName = "BonusEXPBig";
                numStr = string.Format("+ {0}s", BonusMgr.TOTAL_BONUS_TIME);
                break;
            case RewardType.Gold:
                str = "Earning";
                iconName = "icon_Price";
                numStr = "x" + Singleton<SpinMgr>.Instance.spinNum.To3LengthString();
                break;
            case RewardType.Diamond:
                str = "Diamond";
                iconName = "bonusDiamond";
                numStr = string.Format("x{0}", refSpin.RewardNum);
                break;
        }
        // The label is the localized reward name, a space, then the amount text.
        return new RewardData
        {
            iconDes = RefLanguage.GetValue(str) + " " + numStr,
            iconName = iconName,
        };
    }
}
