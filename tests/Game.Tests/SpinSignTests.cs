using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J26 the spin wheel and J27 the daily sign-in.</summary>
public class SpinSignTests
{
    const string Collect = "SignRoot/Collect/btnCollect";

    static SpinMgr Spins => Singleton<SpinMgr>.Instance;
    static CurrencyMgr Money => Singleton<CurrencyMgr>.Instance;

    /// <summary>A returning player whose Cars level has reached the spin step (teach 11) and the sign step (teach 6).</summary>
    static void CarsAtSpinStep() => LocalSave.SetInt("BottomCarData0", 11);

    /// <summary>The player last played yesterday.</summary>
    static void LastPlayedYesterday() => LocalSave.SetString("LAST_DATE_TIME", DateTime.Now.Date.AddDays(-1).ToString());

    [Fact] public void SpinByFreeTryThenByAdPaysItsSlice() => Sandbox.Run(typeof(SpinSignTests), nameof(SpinBody));

    static void SpinBody()
    {
        CarsAtSpinStep();
        Play.Start(4f);
        Play.Click("TopPanel/btnSpin");
        Assert.Equal(6, Host.Texts("SpinWindow/Root/imgSpin/reward").Count);
        Assert.Contains("btnDiamond/txtDiamond: Free", Play.Show("SpinWindow"));

        // The first try is free and lands on the gold slice, paying the amount the slice showed.
        double gold = Money.CurrentGold.TurnToDouble();
        Play.Click("SpinWindow/Root/btnPay/btnDiamond");
        Assert.Null(Host.Find("SpinTipWindow"));
        Host.RunFrames(3.2f);
        Assert.Contains("txtDes: Earning x" + Spins.spinNum.To3LengthString(), Play.Show("SpinTipWindow"));
        Play.Click("SpinTipWindow/Root/btnSure");
        Assert.InRange(Money.CurrentGold.TurnToDouble() - gold, Spins.spinNum.TurnToDouble(), Spins.spinNum.TurnToDouble() + 1000);
        Assert.Equal(0, Money.SuperGold.TurnToDouble());

        // Then by ad: one of the six a day.
        Assert.Contains("btnAD/txtFreeCount: (6/6)", Play.Show("SpinWindow"));
        Play.Click("SpinWindow/Root/btnPay/btnAD");
        Host.RunFrames(3.2f);
        Assert.Contains("Ad reward_video OtherAD", Host.Records);
        Assert.Contains("btnAD/txtFreeCount: (5/6)", Play.Show("SpinWindow"));
        Assert.NotNull(Host.Find("SpinTipWindow"));
        Play.Click("SpinTipWindow/Root/btnClose");
        Assert.Null(Host.Find("SpinTipWindow"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void SpinWeightsCostsAndRewards() => Sandbox.Run(typeof(SpinSignTests), nameof(SpinRulesBody));

    static void SpinRulesBody()
    {
        Play.Start();
        const int draws = 6000;
        Money.AddGold(new BigNumber(draws * SpinMgr.DIAMOND_COST), GoldType.Diamond);
        Assert.Equal(RewardType.Gold, Spins.TryDiamondUnLock().refSpin.RewardType);
        Assert.Equal(draws * SpinMgr.DIAMOND_COST, Money.SuperGold.TurnToDouble());

        // Each later spin costs 50 diamonds; the slice is drawn by weight.
        var counts = Spins.spinInfoList.ToDictionary(s => s, s => 0);
        for (int i = 0; i < draws; i++) counts[Spins.TryDiamondUnLock()]++;
        Assert.Equal(0, Money.SuperGold.TurnToDouble());
        double total = Spins.spinInfoList.Sum(s => s.refSpin.Weight);
        foreach (var spin in Spins.spinInfoList)
            Assert.InRange(counts[spin] / (double)draws, spin.refSpin.Weight / total - 0.03, spin.refSpin.Weight / total + 0.03);
        Assert.Null(Spins.TryDiamondUnLock());

        // Each slice pays its reward when its tip is closed.
        foreach (var spin in Spins.spinInfoList)
        {
            double diamonds = Money.SuperGold.TurnToDouble();
            Send.SendMsg(SendType.RewardSpinResult, spin.refSpin);
            var bonus = spin.refSpin.RewardType switch
            {
                RewardType.Speed => BonusType.DoubleSpeed,
                RewardType.DoubleGold => BonusType.DoubleGold,
                RewardType.Exp => BonusType.DoubleExp,
                _ => (BonusType?)null,
            };
            if (bonus != null) Assert.True(Singleton<BonusMgr>.Instance.IsGlobalUp(bonus.Value), spin.refSpin.RewardType + " bonus");
            if (spin.refSpin.RewardType == RewardType.Diamond) Assert.Equal(diamonds + spin.refSpin.RewardNum, Money.SuperGold.TurnToDouble());
        }
        Assert.Empty(Host.Errors);
    }

    [Fact] public void SignInCollectsTheDayAndCountsDownToTheNext() => Sandbox.Run(typeof(SpinSignTests), nameof(SignBody));

    static void SignBody()
    {
        CarsAtSpinStep();
        Play.Start(4f);
        // The setting button is the sign button now; it opens on the sign tab with the seven days.
        Play.Click("TopPanel/Head/btnSetting");
        string page = Play.Show("SettingWindow");
        for (int day = 1; day <= 7; day++) Assert.Contains("txtDay: Day " + day, page);
        Assert.Null(Host.Find("SettingRoot"));

        Play.Click(Collect);
        Assert.Equal(10, Money.SuperGold.TurnToDouble());
        Assert.Contains("txtGold: +10", Play.Show("SignTipWindow"));
        Play.Click("SignTipWindow/Root/btnSure");

        // Nothing more today: a countdown to midnight instead of Collect.
        Assert.Null(Host.Find(Collect));
        string before = Play.Show("SignRoot/Tips");
        System.Threading.Thread.Sleep(1100);
        Host.RunFrames(0.1f);
        Assert.Matches(@"txtTime: (\d\d:)?\d\d:\d\d", Play.Show("SignRoot/Tips"));
        Assert.NotEqual(before, Play.Show("SignRoot/Tips"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OneSignInAndSixAdSpinsADay()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(SpinSignTests), nameof(DayOne), dir);
        Sandbox.Run(typeof(SpinSignTests), nameof(DayOneAgain), dir);
        Sandbox.Run(typeof(SpinSignTests), nameof(DayTwo), dir);
    }

    static void DayOne()
    {
        // A player who signed in on two days, has played today without signing in yet, and has
        // one ad spin left today.
        CarsAtSpinStep();
        LocalSave.SetString("LAST_DATE_TIME", DateTime.Now.Date.ToString());
        LocalSave.SetInt("Sign_Day", 2);
        LocalSave.SetBool("Sign_Can_Today", true);
        LocalSave.SetBool("FIRST_SPIN", false);
        LocalSave.SetInt("DAILY_FREE_COUNT", 5);
        Play.Start(4f);

        // Day 3 is a skin day: Collect x2 (by ad) raises skin 3 two levels.
        Play.Click("TopPanel/Head/btnSetting");
        Play.Click("SignRoot/Collect/btnCollectDouble");
        Host.RunFrames(0.1f);
        Assert.Equal(2, Singleton<SkinMgr>.Instance.skinInfoList[3].Level);
        Assert.Contains("txtGold:   +2", Play.Show("SignTipWindow"));
        Play.Click("SignTipWindow/Root/btnSure");
        Assert.Null(Host.Find(Collect));
        Play.Click("SettingWindow/Root/CloseRoot/btnClose");

        // The last ad spin of the day, then the ad button waits for the next day.
        Play.Click("TopPanel/btnSpin");
        Play.Click("SpinWindow/Root/btnPay/btnAD");
        Host.RunFrames(3.2f);
        Play.Click("SpinTipWindow/Root/btnSure");
        Host.RunFrames(1f);
        Assert.Matches(@"btnAD/txtAD: Next Free \d\d:\d\d:\d\d", Play.Show("SpinWindow"));
        Assert.Contains("btnAD/txtFreeCount: (0/6)", Play.Show("SpinWindow"));
        Assert.False(Host.Click("SpinWindow/Root/btnPay/btnAD"));
        Host.Quit();
    }

    static void DayOneAgain()
    {
        Play.Start(4f);
        Play.Click("TopPanel/Head/btnSetting");
        Assert.Null(Host.Find(Collect));
        Assert.False(Singleton<SignMgr>.Instance.HasCanSign());
        Assert.False(Spins.IsDailyFree());
        Host.Quit();
    }

    static void DayTwo()
    {
        LastPlayedYesterday();
        Play.Start(4f);
        Assert.Equal(0, Spins.DailyFreeCount);
        double diamonds = Money.SuperGold.TurnToDouble();
        Play.Click("TopPanel/Head/btnSetting");
        Play.Click(Collect);
        Assert.Equal(diamonds + 30, Money.SuperGold.TurnToDouble());
        Assert.Equal(SignState.Signed, Singleton<SignMgr>.Instance.signInfoList[3].signState);
        Assert.Equal(SignState.SignLock, Singleton<SignMgr>.Instance.signInfoList[4].signState);
        Assert.Empty(Host.Errors);
    }
}
