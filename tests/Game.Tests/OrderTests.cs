/*
 * Drives the order feature in a sandboxed game: each body seeds prefs (the Cars level, a saved
 * order as JSON, its seconds left) before Play.Start, then clicks through the order windows and
 * checks OrderMgr's state, timer, task text and the gold paid. The restart test runs ChooseAndPlay
 * and ComeBack in two fresh loads that share one data path, so the order saved on quit is read
 * back by the second start. OrderTimersAndRewards runs three bodies, each in its own fresh load
 * with its own prefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J24: orders, chosen in OrderSelectWindow, counted by laps, paid, timed out, kept over a restart.</summary>
public class OrderTests
{
    const string Select = "OrderSelectWindow/Root/oderRoot/orders(Clone)/btnUpgrade";

    /// <summary>A returning player whose Cars level has reached the order step (teach 12).</summary>
    static void CarsAtOrderStep() => LocalSave.SetInt("BottomCarData0", 11);

    /// <summary>A returning player's saved order in world 0, as OrderMgr saves it (and no A/B test
    /// group, so the reward multiplier is the same before and after the remote config arrives).</summary>
    static void SavedOrder(OrderType type, OrderState state, long target, float timeLeft)
    {
        CarsAtOrderStep();
        LocalSave.SetString("JoinABName", "Null");
        var order = new OrderShowInfo { CurOrderType = type, CurOrderState = state };
        // One task: taskKey and taskValue are paired by index, so key 0 gets `target` laps.
        order.taskKey.Add(0);
        order.taskValue.Add(target);
        LocalSave.SetString("ORDER_JSON_NAME", JsonUtility.ToJson(order));
        // ORDER_TIME holds the seconds left; a small value makes the order run out during
        // Play.Start.
        LocalSave.SetFloat("ORDER_TIME", timeLeft);
    }

    static OrderMgr Orders => Singleton<OrderMgr>.Instance;

    [Fact]
    public void ChosenOrderCountsLapsAndComesBackAfterRestart()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(OrderTests), nameof(ChooseAndPlay), dir);
        Sandbox.Run(typeof(OrderTests), nameof(ComeBack), dir);
    }

    static void ChooseAndPlay()
    {
        CarsAtOrderStep();
        Play.Start(4f);
        Play.Click("BottomPanel/btnOrder");
        // Three offers are on screen, counted by the text lines that end with their button.
        Assert.Equal(3, Host.Texts("OrderSelectWindow").Count(l => l.EndsWith("btnUpgrade")));
        // "New" (by ad) draws three other offers.
        var offered = Orders.OrderShowInfoList[0];
        Play.Click("OrderSelectWindow/Root/btnNew");
        Host.RunFrames(0.1f);
        Assert.Equal(3, Orders.OrderShowInfoList.Count);
        Assert.DoesNotContain(offered, Orders.OrderShowInfoList);
        Play.Click(Select);
        Assert.Equal(OrderState.Doing, Orders.CurOrderShowInfo.CurOrderState);
        Assert.Contains("Time left", Play.Show("OrderWindow"));
        // Thirty seconds of play let laps accumulate; the pattern requires a count of at least 1.
        Host.RunFrames(30f);
        Assert.Matches(@"txtCount: [1-9]\d*/", Play.Show("OrderWindow"));
        Assert.Empty(Host.Errors);
        Host.Quit();
    }

    static void ComeBack()
    {
        // Ten minutes away.
        LocalSave.SetString("QUIT_GAME_RECORD", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 600).ToString());
        Play.Start();
        Assert.Equal(OrderState.Doing, Orders.CurOrderShowInfo.CurOrderState);
        Assert.Matches(@"^[1-9]\d*/", Orders.CurOrderInfo.taskInfoList[0].GetDes());
        float played = Orders.CurOrderShowInfo.GetOrderTime() - Orders.OrderTime;
        // Worked: 600 s away, about 30 s played in ChooseAndPlay and 2 s of Play.Start here give
        // about 632 s, inside 630 to 640.
        Assert.InRange(played, 630f, 640f);
        Assert.Matches(@"orderBG/txtTime: Time left: \d\d:\d\d:\d\d", Play.Show("TopPanel/Order"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OrderTimersAndRewards()
    {
        Sandbox.Run(typeof(OrderTests), nameof(OutOfTimeThenMoreTimeThenDoubleReward));
        Sandbox.Run(typeof(OrderTests), nameof(OutOfTimeThenCancel));
        Sandbox.Run(typeof(OrderTests), nameof(DoneThenSingleRewardThenNewOffers));
    }

    static void OutOfTimeThenMoreTimeThenDoubleReward()
    {
        SavedOrder(OrderType.Poor, OrderState.Doing, 1, 2f);
        // A target of 1 lap and 2 s left: three seconds of start run past the limit, so the order
        // is OutTime, not Done.
        Play.Start(3f);
        Assert.Equal(OrderState.OutTime, Orders.CurOrderShowInfo.CurOrderState);
        Play.Click("TopPanel/Order");
        Play.Click("OrderOutTimeWindow/Root/btn/btnAddTime");
        Host.RunFrames(0.2f);
        Assert.Equal(OrderState.Doing, Orders.CurOrderShowInfo.CurOrderState);
        // Adding time sets about an hour; the 0.2 s of frames since then explain the lower bound.
        Assert.InRange(Orders.OrderTime, 3590f, 3600f);
        Assert.NotNull(Host.Find("OrderWindow"));

        // A task is done once its laps pass the target; the order window gives way to the reward.
        for (int i = 0; i < 90 && Orders.CurOrderShowInfo.CurOrderState == OrderState.Doing; i++) Host.RunFrames(1f);
        Assert.Equal(OrderState.Done, Orders.CurOrderShowInfo.CurOrderState);
        Assert.Matches(@"^2/1$", Orders.CurOrderInfo.taskInfoList[0].GetDes());
        Assert.Null(Host.Find("OrderWindow"));
        // The Poor order's expected reward is the fly amount times order_reward_multiplier, with
        // no type factor, unlike High's ×4 below.
        double reward = Singleton<BonusMgr>.Instance.GetShowFlyNum().TurnToDouble() * Singleton<JsonMgr>.Instance.CurJsonInfo.order_reward_multiplier;
        Assert.Equal(reward, Orders.RewardNum.TurnToDouble(), 3);
        Assert.Contains("txtGold: +" + Orders.RewardNum, Play.Show("OrderGetRewardWindow"));

        double gold = Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble();
        Play.Click("OrderGetRewardWindow/Root/btnCollect");
        Host.RunFrames(0.1f);
        // Collecting through the ad pays double; the upper bound leaves room for lap income during
        // the frames run.
        Assert.InRange(Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble() - gold, 2 * reward, 2.5 * reward);
        Assert.Equal(OrderState.None, Orders.CurOrderShowInfo.CurOrderState);
        Assert.Contains("Ad reward_video OtherAD", Host.Records);
        Assert.Empty(Host.Errors);
    }

    static void OutOfTimeThenCancel()
    {
        // A 100-lap target that cannot be reached in three seconds, so only the timeout can end
        // it.
        SavedOrder(OrderType.Normal, OrderState.Doing, 100, 2f);
        Play.Start(3f);
        Play.Click("TopPanel/Order");
        Play.Click("OrderOutTimeWindow/Root/btn/btnCancel");
        Assert.Equal(OrderState.None, Orders.CurOrderShowInfo.CurOrderState);
        Assert.Empty(Orders.CurOrderInfo.taskInfoList);
        Assert.Null(Host.Find("OrderOutTimeWindow"));
        Assert.NotNull(Host.Find("OrderSelectWindow"));
        Assert.Empty(Host.Errors);
    }

    static void DoneThenSingleRewardThenNewOffers()
    {
        // A Done order with no time left: its reward is waiting from the start.
        SavedOrder(OrderType.High, OrderState.Done, 100, 0f);
        Play.Start();
        // High pays four times the base reward.
        double reward = Singleton<BonusMgr>.Instance.GetShowFlyNum().TurnToDouble() * Singleton<JsonMgr>.Instance.CurJsonInfo.order_reward_multiplier * 4;
        Assert.Equal(reward, Orders.RewardNum.TurnToDouble(), 3);
        Play.Click("TopPanel/Order");
        double gold = Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble();
        Play.Click("OrderGetRewardWindow/Root/btnClose");
        // Closing pays the reward once; the 1.5 bound leaves room for lap income.
        Assert.InRange(Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble() - gold, reward, 1.5 * reward);
        Assert.Equal(OrderState.None, Orders.CurOrderShowInfo.CurOrderState);

        // New offers: 40, 90, 140 or 190 minutes by chest; laps = cars a minute × minutes × multiplier.
        long perMinute = Singleton<WorldMgr>.Instance.GetWorldCarMinCount(0);
        double costMul = Singleton<JsonMgr>.Instance.CurJsonInfo.order_cost_multiplier;
        Assert.Equal(3, Orders.OrderShowInfoList.Count);
        foreach (var offer in Orders.OrderShowInfoList)
        {
            // The type's value minus 1 picks the row: index 0 gives 40 minutes and each next type
            // adds 50, so index 2 gives 140 minutes, 8400 s.
            int index = (int)offer.CurOrderType - 1;
            Assert.Equal((40 + 50 * index) * 60f, offer.GetOrderTime());
            Assert.Equal(new[] { 0 }, offer.taskKey);
            // Worked: 10 cars a minute, index 1 (90 minutes) and a multiplier of 1 give 900 laps;
            // the cast drops any fraction.
            Assert.Equal((long)(perMinute * (40 + 50 * index) * costMul), offer.taskValue[0]);
        }
        Assert.Empty(Host.Errors);
    }
}
