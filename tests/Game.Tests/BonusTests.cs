/*
 * Checks the timed bonus features of a started game from the player's side. Each Fact passes this
 * class and a body's name to Sandbox.Run, which runs that static body. A body seeds LocalSave
 * before Play.Start, advances game time with Host.RunFrames and works the UI by hierarchy path
 * through Play.Click, Host.Click and Host.Tap. It then reads the results back from the Singleton
 * managers, from the shown UI text and from the ad entries in Host.Records. Every body ends by
 * asserting that Host.Errors is empty, so any error logged along the way fails the test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Timed x2 offers, boost, fly bonus, station coin, saboteur, Super Manager and Ultra (J19-J23, J31, J32).</summary>
public class BonusTests
{
    /// <summary>
    /// Each body below is static and takes no arguments; Sandbox.Run is given only its declaring
    /// type and its name.
    /// </summary>
    [Fact] public void BonusOfferIsFreeFirstThenByAd() => Sandbox.Run(typeof(BonusTests), nameof(BonusOfferBody));
    [Fact] public void BoostAdAddsTwoMinutesOfDoubleIncome() => Sandbox.Run(typeof(BonusTests), nameof(BoostBody));
    [Fact] public void FlyBonusComesOnItsCooldownAndOpensARedPacket() => Sandbox.Run(typeof(BonusTests), nameof(FlyBonusBody));
    [Fact] public void StationCoinComesOnItsFrequencyAndPays() => Sandbox.Run(typeof(BonusTests), nameof(StationCoinBody));
    [Fact] public void SaboteurIsStoppedOrTheRoadRepaired() => Sandbox.Run(typeof(BonusTests), nameof(SaboteurBody));
    [Fact] public void SuperManagerPlaysByItself() => Sandbox.Run(typeof(BonusTests), nameof(SuperManagerBody));
    [Fact] public void UltraMakesTheOffersFree() => Sandbox.Run(typeof(BonusTests), nameof(UltraBody));
    [Fact] public void DoublesCapAt30MinutesAndPaidUsesNeedDiamonds() => Sandbox.Run(typeof(BonusTests), nameof(RulesBody));

    static BonusMgr Bonus => Singleton<BonusMgr>.Instance;
    /// <summary>
    /// The income of world 0 as a double; the tests compare it before and after a doubling offer.
    /// </summary>
    static double Earn => Singleton<EarnMgr>.Instance.earnInfoDic[0].GetEarn().TurnToDouble();
    static double Diamonds => Singleton<CurrencyMgr>.Instance.SuperGold.TurnToDouble();
    /// <summary>
    /// Counts Host.Records entries equal to the whole text, so AdCount of 2 does not count the
    /// boost's 102 ads.
    /// </summary>
    static int AdCount(string id) => Host.Records.Count(r => r == "Ad reward_video " + id);

    /// <summary>A returning player whose 14 cars have passed every tutorial step.</summary>
    static void StartWithAllSteps()
    {
        LocalSave.SetInt("BottomCarData0", 13);
        Play.Start(3f);
    }

    /// <summary>Opens the facilities through btnWait and picks the tab with this title (the tabs are clones of one name).</summary>
    static void OpenFacility(string title)
    {
        Play.Click("BottomPanel/btnWait");
        Transform tabs = Host.Find("FacilitiesWindow/Root/mulBG/pageRoot").transform;
        // The tabs share one name, so a Host.Find path would stop at the first one. The children
        // are scanned by index for an active tab whose txtTitle matches instead. First throws if
        // no tab has that title.
        Button tab = Enumerable.Range(0, tabs.childCount).Select(i => tabs.GetChild(i))
            .First(t => t.gameObject.activeSelf && t.Find("txtTitle").GetComponent<Text>().text == title).GetComponent<Button>();
        tab.onClick.Invoke();
        // One frame after the click lets the chosen tab's content appear before the caller looks
        // it up.
        Host.RunFrames(Host.FrameLength);
    }

    static void BonusOfferBody()
    {
        StartWithAllSteps();
        // Speed and income are taken before any offer so the later checks can expect exactly twice
        // these values.
        float speed = Singleton<CarMgr>.Instance.GetGlobalSpeed(0);
        double earn = Earn;
        Host.RunFrames(64f);
        Assert.Contains("itemView/imgDes/txtDes: Speed x2", Play.Show("TopPanel/Bonus"));
        // With no Image under imgDes the first offer has no ad mark. The zero ad count after the
        // click confirms it was given free.
        Assert.Null(Host.Find("Bonus/itemView/imgDes/Image"));
        Play.Click("TopPanel/Bonus/itemView");
        // The range allows for a frame's worth of countdown between the grant and this read.
        Assert.InRange(Bonus.GetBonusInfo(BonusType.DoubleSpeed).BonusTime, 29f, 30f);
        Assert.Equal(2 * speed, Singleton<CarMgr>.Instance.GetGlobalSpeed(0), 3);
        Assert.Equal(0, AdCount("2"));

        // 66 s after the first offer the next one is Gold x2, this time with the ad Image.
        // Clicking it records one ad with id 2.
        Host.RunFrames(66f);
        Assert.Contains("itemView/imgDes/txtDes: Gold x2", Play.Show("TopPanel/Bonus"));
        Assert.NotNull(Host.Find("Bonus/itemView/imgDes/Image"));
        Play.Click("TopPanel/Bonus/itemView");
        // The reward is checked only after a frame has passed since the click.
        Host.RunFrames(Host.FrameLength);
        Assert.Equal(1, AdCount("2"));
        Assert.InRange(Bonus.GetBonusInfo(BonusType.DoubleGold).BonusTime, 29f, 30f);
        Assert.Equal(2 * earn, Earn, 3);
        Assert.Empty(Host.Errors);
    }

    static void BoostBody()
    {
        StartWithAllSteps();
        double earn = Earn;
        Play.Click("Boost/btnBoost");
        // The window opens with no boost time left.
        Assert.Contains("BonusWindow/Root/txtTime: 00:00", Play.Show("BonusWindow"));
        // An ad that fails pays nothing and does not count toward the sixth boost's diamonds.
        com.dorbero.android.xsbusi.XSAdSdk.NoFill = true;
        Play.Click("BonusWindow/Root/btnAD");
        Host.RunFrames(Host.FrameLength);
        // The failed ad leaves both the boost count and the boost time at zero.
        Assert.Equal((0, 0f), (Bonus.BoostCount, Bonus.BoostInfo.BonusTime));
        com.dorbero.android.xsbusi.XSAdSdk.NoFill = false;
        Play.Click("BonusWindow/Root/btnAD");
        Host.RunFrames(Host.FrameLength);
        Assert.Equal(1, AdCount("102"));
        Assert.Contains("Boost Up!", Play.Show("RewardTipWindow"));
        // One filled ad gives about 120 s of boost and counts once toward BoostCount.
        Assert.InRange(Bonus.BoostInfo.BonusTime, 119f, 120f);
        Assert.Equal(1, Bonus.BoostCount);
        Assert.Equal(2 * earn, Earn, 3);
        // Starting from just under 120 s, ten more seconds leave just under 110 s. The label shows
        // 01:49, so it drops the fraction rather than rounding up.
        Host.RunFrames(10f);
        Assert.Contains("btnBoost/txtTime: 01:49", Play.Show("Boost/btnBoost"));
        Assert.Empty(Host.Errors);
    }

    static void FlyBonusBody()
    {
        Play.Start(1f);
        // GetHBCD gives the fly bonus cooldown as a whole number, which is used here directly as
        // seconds of game time.
        long cooldown = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.FlyHB);
        Assert.Null(Host.Find("BottomPanel/btnFlyBonus"));
        Host.RunFrames(cooldown);
        // The button shows the same amount GetFlyNum returns, in its ToRoundString form.
        Assert.Contains("btnFlyBonus/txtGold: +" + Bonus.GetFlyNum().ToRoundString(), Play.Show("BottomPanel/btnFlyBonus"));
        Play.Click("BottomPanel/btnFlyBonus");
        Play.Click("HBRewardWindow/Root/btnOpen");
        Host.RunFrames(Host.FrameLength);
        Assert.Null(Host.Find("HBRewardWindow"));
        Assert.Null(Host.Find("BottomPanel/btnFlyBonus"));
        // One second short of a full cooldown after the packet was opened there is still no
        // button, and one second past it there is one. This brackets the restart of the cooldown
        // at the moment the packet is opened.
        Host.RunFrames(cooldown - 1f);
        Assert.Null(Host.Find("BottomPanel/btnFlyBonus"));
        Host.RunFrames(2f);
        Assert.NotNull(Host.Find("BottomPanel/btnFlyBonus"));
        Assert.Empty(Host.Errors);
    }

    static void StationCoinBody()
    {
        LocalSave.SetInt("RefitBalloon0", 1);   // the balloon the coin flies from
        Play.Start(1f);
        var config = Singleton<JsonMgr>.Instance.CurJsonInfo;
        Assert.True(config.station_money_enabled);
        // Two seconds before station_money_frequency there is no coin, and one second after it
        // there is one. This brackets the spawn time to within three seconds.
        Host.RunFrames(config.station_money_frequency - 2f);
        Assert.Null(Host.Find("ClickGold/Root"));
        Host.RunFrames(3f);
        Assert.NotNull(Host.Find("ClickGold/Root/New_01"));
        double gold = Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble();
        // Times changes and returns the number GetFlyNum gave, so pay is the fly amount multiplied
        // by station_money_multiplier.
        BigNumber pay = Bonus.GetFlyNum().Times(config.station_money_multiplier);
        Assert.True(Host.Tap("ClickGold/Root/New_01"));
        Host.RunFrames(Host.FrameLength);
        // The check is at least, not equal, because laps can add gold in the same frame. The 0.01
        // allows for rounding in the doubles.
        Assert.True(Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble() - gold >= pay.TurnToDouble() - 0.01);
        // The floating text shows the pay through BigNumber.ToString.
        Assert.Contains("txtEarn(Clone): +" + pay, Play.Show());
        Assert.Null(Host.Find("ClickGold/Root"));
        Assert.Empty(Host.Errors);
    }

    static void SaboteurBody()
    {
        LocalSave.SetInt("Grade_Level", 5);
        Play.Start(1f);
        var config = Singleton<JsonMgr>.Instance.CurJsonInfo;
        SaboteurInfo saboteur = Singleton<SaboteurMgr>.Instance.CurSaboteurInfo;
        float speed = Singleton<CarMgr>.Instance.GetGlobalSpeed(0);
        // After one saboteur_frequency the tip window announces the saboteur.
        Host.RunFrames(config.saboteur_frequency);
        Assert.Contains("Stop him", Play.Show("TipSaboteurWindow"));
        Play.Click("TipSaboteurWindow/Root/btnClose");
        // Once saboteur_movetime has passed, the saboteur stands in its Wait state, where a tap
        // removes it and sets the state back to None.
        Host.RunFrames(config.saboteur_movetime + 1f);
        Assert.Equal(SaboteurState.Wait, saboteur.CurState);
        Assert.True(Host.Tap("Saboteur(Clone)"));
        Host.RunFrames(Host.FrameLength);
        Assert.Equal(SaboteurState.None, saboteur.CurState);
        Assert.Null(Host.Find("Saboteur(Clone)"));

        // The next one is left alone: the road breaks, cars slow down, and an ad repairs it.
        Host.RunFrames(config.saboteur_frequency + config.saboteur_movetime + config.saboteur_countdown + 1f);
        Assert.Equal(SaboteurState.Destory, saboteur.CurState);
        // saboteur_slowspeed is a fraction taken off the speed. A value of 0.3, for example, would
        // leave 0.7 of the speed.
        Assert.Equal(speed * (1 - config.saboteur_slowspeed), Singleton<CarMgr>.Instance.GetGlobalSpeed(0), 3);
        Play.Click("BottomPanel/btnRepair");
        Host.RunFrames(1f);
        Play.Click("RepairSaboteurWindow/Root/btnRepair");
        Host.RunFrames(Host.FrameLength);
        // The repair goes through an ad recorded with the id OtherAD. After it the state is None
        // and the speed is back to the value taken before.
        Assert.Equal(1, AdCount("OtherAD"));
        Assert.Equal(SaboteurState.None, saboteur.CurState);
        Assert.Equal(speed, Singleton<CarMgr>.Instance.GetGlobalSpeed(0), 3);
        Assert.Empty(Host.Errors);
    }

    static void SuperManagerBody()
    {
        StartWithAllSteps();
        var manager = Singleton<SuperManagerMgr>.Instance;
        var config = Singleton<JsonMgr>.Instance.CurJsonInfo;
        // The gold lets the manager buy upgrades while it runs.
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(1e7));
        OpenFacility("Manager");
        // The free marker shows that the first use costs nothing, and the click sets SuperMgrTime
        // to about super_manager_free_time.
        Assert.NotNull(Host.Find("managerRoot/btnDiamond/free"));
        Play.Click("managerRoot/btnDiamond");
        Assert.InRange(manager.SuperMgrTime, config.super_manager_free_time - 1f, config.super_manager_free_time);
        // Five seconds of the manager's work leave a bought speed level and a 1.5 click speed.
        // They also leave the OrderWindow open.
        Host.RunFrames(5f);
        Assert.True(Singleton<BottomDataMgr>.Instance.GetDatas(0).speedData.DataLevel > 0);
        Assert.Equal(1.5f, Singleton<PlayerMgr>.Instance.GetClickSpeed(true));
        Assert.NotNull(Host.Find("OrderWindow"));
        // The prefix 00:5 matches any remaining time from 50 to 59 seconds on the tip.
        Assert.Contains("managerTip/txtTime: 00:5", Play.Show("BottomPanel/managerTip"));

        // The player gets exactly super_manager_cost in diamonds. After the paid click, zero
        // diamonds shows that exactly that cost was taken.
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(config.super_manager_cost), GoldType.Diamond);
        OpenFacility("Manager");
        Assert.Contains("txtDiamond: " + config.super_manager_cost, Play.Show("managerRoot/btnDiamond"));
        float time = manager.SuperMgrTime;
        Play.Click("managerRoot/btnDiamond");
        // The paid use adds super_manager_time on top of the time that was left.
        Assert.InRange(manager.SuperMgrTime - time, config.super_manager_time - 1f, config.super_manager_time);
        Assert.Equal(0d, Diamonds);
        Assert.Empty(Host.Errors);
    }

    static void UltraBody()
    {
        LocalSave.SetBool(BonusMgr.FREE_BONUS_KEY, true);   // the free offer was used in an earlier run
        StartWithAllSteps();
        var ultra = Singleton<UltraMgr>.Instance;
        var config = Singleton<JsonMgr>.Instance.CurJsonInfo;
        OpenFacility("Ultra");
        Play.Click("ultraRoot/btnDiamond");
        // The first Ultra use is free and gives ultra_free_time. The paid second use adds
        // ultra_time on top, and its exact cost brings the diamonds to zero.
        Assert.InRange(ultra.UltraTime, config.ultra_free_time - 1f, config.ultra_free_time);
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(config.ultra_cost), GoldType.Diamond);
        Play.Click("ultraRoot/btnDiamond");
        Assert.InRange(ultra.UltraTime, config.ultra_free_time + config.ultra_time - 1f, config.ultra_free_time + config.ultra_time);
        Assert.Equal(0d, Diamonds);
        Assert.Contains("ultraTip/txtTime", Play.Show("BottomPanel/ultraTip"));

        // The free offer was marked used before start, so the first offer is already Gold x2. With
        // Ultra running it shows no ad Image and records no ad.
        Host.RunFrames(64f);
        Assert.Contains("itemView/imgDes/txtDes: Gold x2", Play.Show("TopPanel/Bonus"));
        Assert.Null(Host.Find("Bonus/itemView/imgDes/Image"));
        Play.Click("TopPanel/Bonus/itemView");
        Assert.Equal(0, AdCount("2"));
        Assert.InRange(Bonus.GetBonusInfo(BonusType.DoubleGold).BonusTime, 29f, 30f);
        Assert.Empty(Host.Errors);
    }

    static void RulesBody()
    {
        LocalSave.SetInt("Grade_Level", 40);   // far from the next level, so experience is not cut at 100 %
        StartWithAllSteps();

        // Each x2 offer adds 30 s and doubles speed, income and experience; the time stops at 1800 s.
        float speed = Singleton<CarMgr>.Instance.GetGlobalSpeed(0);
        double earn = Earn;
        float progress = Singleton<GradeMgr>.Instance.GradeProgress();
        // The progress gain from 1000 experience without a bonus is the baseline for the doubled
        // gain later.
        Send.SendMsg(SendType.AddExp, new BigNumber(1000));
        float oneExp = Singleton<GradeMgr>.Instance.GradeProgress() - progress;
        // Sending RewardBonus directly skips the offer UI. Each type is then checked for its own
        // doubling.
        foreach (BonusType type in new[] { BonusType.DoubleSpeed, BonusType.DoubleGold, BonusType.DoubleExp })
        {
            Send.SendMsg(SendType.RewardBonus, type);
        }
        // No frame runs between the grant and the read, so the time is exactly 30 s.
        Assert.Equal(30f, Bonus.GetBonusInfo(BonusType.DoubleExp).BonusTime);
        Assert.Equal(2 * speed, Singleton<CarMgr>.Instance.GetGlobalSpeed(0), 3);
        Assert.Equal(2 * earn, Earn, 3);
        progress = Singleton<GradeMgr>.Instance.GradeProgress();
        Send.SendMsg(SendType.AddExp, new BigNumber(1000));
        Assert.Equal(2 * oneExp, Singleton<GradeMgr>.Instance.GradeProgress() - progress, 4);
        // Sixty more grants would make 30 + 60 × 30 = 1830 s. The time stays at the 1800 s cap.
        for (int i = 0; i < 60; i++)
        {
            Send.SendMsg(SendType.RewardBonus, BonusType.DoubleSpeed);
        }
        Assert.Equal(1800f, Bonus.GetBonusInfo(BonusType.DoubleSpeed).BonusTime);

        // Boost: +120 s an ad up to the same 1800 s; every sixth ad also pays 100 diamonds.
        Play.Click("Boost/btnBoost");
        // Sixteen ads would give 16 × 120 = 1920 s, so the boost time is also held at about 1800
        // s. The sixth and twelfth ads each pay BOOST_SUPER_COUNT diamonds, which makes the 2 ×
        // BOOST_SUPER_COUNT checked below.
        for (int i = 0; i < 16; i++)
        {
            Play.Click("BonusWindow/Root/btnAD");
        }
        Assert.Equal(16, AdCount("102"));
        Assert.InRange(Bonus.BoostInfo.BonusTime, 1799f, 1800f);
        Assert.Equal(2 * BonusMgr.BOOST_SUPER_COUNT, Diamonds);

        // The second use of Ultra and of Super Manager needs their cost in diamonds.
        var config = Singleton<JsonMgr>.Instance.CurJsonInfo;
        OpenFacility("Ultra");
        // The first Ultra use is free, so this click costs nothing.
        Play.Click("ultraRoot/btnDiamond");
        // This removes all but ultra_cost - 1 diamonds. For example, 200 diamonds and a cost of 50
        // means removing 151, which leaves 49, one short of the cost.
        Singleton<CurrencyMgr>.Instance.MinusGold(new BigNumber(Diamonds - (config.ultra_cost - 1)), GoldType.Diamond);
        float time = Singleton<UltraMgr>.Instance.UltraTime;
        Host.Click("ultraRoot/btnDiamond");
        Host.RunFrames(Host.FrameLength);
        // The click that cannot be paid neither adds Ultra time nor takes diamonds.
        Assert.True(Singleton<UltraMgr>.Instance.UltraTime <= time);
        Assert.Equal(config.ultra_cost - 1, Diamonds);
        OpenFacility("Manager");
        Play.Click("managerRoot/btnDiamond");
        Host.RunFrames(1f);   // it picks an order at once, whose window takes the facilities' place
        // The diamonds are set one short of super_manager_cost in the same way. The paid click
        // then changes neither the time nor the diamonds.
        Singleton<CurrencyMgr>.Instance.MinusGold(new BigNumber(Diamonds - (config.super_manager_cost - 1)), GoldType.Diamond);
        OpenFacility("Manager");
        time = Singleton<SuperManagerMgr>.Instance.SuperMgrTime;
        Host.Click("managerRoot/btnDiamond");
        Host.RunFrames(Host.FrameLength);
        Assert.True(Singleton<SuperManagerMgr>.Instance.SuperMgrTime <= time);
        Assert.Equal(config.super_manager_cost - 1, Diamonds);
        Assert.Empty(Host.Errors);
    }
}
