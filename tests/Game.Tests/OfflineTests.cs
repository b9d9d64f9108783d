using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Offline earnings (J18): the time away, the RefOffline table, its floors and the x3 collect.</summary>
public class OfflineTests
{
    const string LAST_SAVE_TIME = "Last_Save_Time";

    [Fact]
    public void WelcomeBackPaysTheTimeAway()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(OfflineTests), nameof(PlayAndQuit), dir);
        Sandbox.Run(typeof(OfflineTests), nameof(ComeBackThreeHoursLater), dir);
    }

    [Fact] public void OfflineTableHasFloorsAndStopsAtEightHours() => Sandbox.Run(typeof(OfflineTests), nameof(RulesBody));
    [Fact] public void UltraMakesTheTripleFree() => Sandbox.Run(typeof(OfflineTests), nameof(UltraBody));

    static long Now => Singleton<TimeMgr>.Instance.GetTimeStamp(true);
    static double Gold => Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble();
    static double Total => Singleton<OfflineMgr>.Instance.TotalMoney.TurnToDouble();
    /// <summary>The table's unit: 0.075 of a minute's earnings, paid Multiple times an hour.</summary>
    static double Unit => Singleton<WorldMgr>.Instance.GetTotalMinEarn().TurnToDouble() * 0.075;
    static double Rows(int from, int to) => Enumerable.Range(from, to - from + 1).Sum(i => RefOffline.GetRef(i).Multiple);

    /// <summary>A saved time `seconds` ago, as a returning player's save holds it.</summary>
    static void AwayFor(long seconds) => LocalSave.SetString(LAST_SAVE_TIME, (long.Parse(LocalSave.GetString(LAST_SAVE_TIME, "0")) - seconds).ToString());

    static void PlayAndQuit()
    {
        Play.Start();
        Assert.Null(Host.Find("CollectWindow"));
        Assert.Equal("", LocalSave.GetString(LAST_SAVE_TIME));
        Host.Quit();
        Assert.InRange(long.Parse(LocalSave.GetString(LAST_SAVE_TIME)), Now - 2, Now);
    }

    static void ComeBackThreeHoursLater()
    {
        AwayFor(3 * 3600);
        Play.Start();
        Assert.InRange(Total, 0.999 * Unit * Rows(0, 2), Unit * Rows(0, 3));
        string shown = Play.Show("CollectWindow");
        Assert.Contains("BG/txtTitle: Welcome Back", shown);
        Assert.Contains("gold/txtGold: +" + Singleton<OfflineMgr>.Instance.TotalMoney, shown);
        Assert.Contains("txtCollect: Collect x3", shown);

        double total = Total, gold = Gold;
        Host.RunFrames(1f);
        Play.Click("CollectWindow/Root/btnCollect");
        Host.RunFrames(Host.FrameLength);
        Assert.Contains("Ad reward_video OtherAD", Host.Records);
        Assert.Null(Host.Find("CollectWindow"));
        Assert.InRange(Gold - gold, 3 * total - 0.01, 3 * total + 100);
        Assert.InRange(long.Parse(LocalSave.GetString(LAST_SAVE_TIME)), Now - 2, Now);
        Assert.Empty(Host.Errors);
    }

    static void RulesBody()
    {
        // Two minutes away or less: nothing.
        LocalSave.SetString(LAST_SAVE_TIME, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 100).ToString());
        Play.Start();
        Assert.Null(Host.Find("CollectWindow"));

        var offline = Singleton<OfflineMgr>.Instance;
        void Away(long seconds)
        {
            offline.LastSaveTime = Now - seconds;
            Send.SendMsg(SendType.CheckOffline, seconds);   // as TimeMgr sends it at the start
            Host.RunFrames(1f);
        }

        // A little more: the 200 floor.
        Away(150);
        Assert.Equal(200d, Total);
        Assert.Contains("gold/txtGold: +" + offline.TotalMoney, Play.Show("CollectWindow"));

        // Each hour pays its own row, the last one by its fraction; past 8 hours every hour pays row 8.
        Away(9000);
        Assert.Equal(Unit * (Rows(0, 1) + 0.5 * Rows(2, 2)), Total, 0.002 * Total);
        Away(10 * 3600);
        Assert.Equal(Unit * (Rows(0, 7) + 2 * Rows(8, 8)), Total, 0.002 * Total);
        Away(20 * 3600);
        Assert.Equal(Unit * (Rows(0, 7) + 12 * Rows(8, 8)), Total, 0.002 * Total);

        // Closing pays x1, with no ad, and saves the time.
        double total = Total, gold = Gold;
        Play.Click("CollectWindow/Root/btnClose");
        Assert.InRange(Gold - gold, total - 0.01, total + 100);
        Assert.DoesNotContain("Ad reward_video OtherAD", Host.Records);
        Assert.InRange(offline.LastSaveTime, Now - 2, Now);
        Assert.Empty(Host.Errors);
    }

    static void UltraBody()
    {
        LocalSave.SetString(LAST_SAVE_TIME, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3 * 3600).ToString());
        LocalSave.SetFloat("ULTRA_TIME", 100f);   // Ultra still running when the player left
        Play.Start();
        Assert.Contains("txtCollect: Collect x3", Play.Show("CollectWindow"));
        Assert.Null(Host.Find("CollectWindow/Root/btnCollect/imgAD"));
        double total = Total, gold = Gold;
        Host.RunFrames(1f);
        Play.Click("CollectWindow/Root/btnCollect");
        Assert.DoesNotContain("Ad reward_video OtherAD", Host.Records);
        Assert.InRange(Gold - gold, 3 * total - 0.01, 3 * total + 100);
        Assert.Empty(Host.Errors);
    }
}
