using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs J15-J17: road stages, worlds, experience and level.</summary>
public class WorldTests
{
    static GradeMgr Grade => Singleton<GradeMgr>.Instance;
    static double Gold => Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble();
    static double LevelReward => Math.Max(Singleton<WorldMgr>.Instance.GetTotalMinEarn().TurnToDouble(), 500);

    [Fact] public void LapsBringLevelUps() => Sandbox.Run(typeof(WorldTests), nameof(LevelUpBody));
    static void LevelUpBody()
    {
        // 290 of the 300 experience of level 1; a lap at Price level 1 earns 585 gold and as much experience.
        LocalSave.SetString("Grade_Exp", "290");
        LocalSave.SetInt("BottomPriceData0", 1);
        Play.Start();
        Assert.NotNull(Host.Find("Head/levelProgress"));
        Assert.Null(Host.Find("Head/btnLevel"));
        Assert.Null(Host.Find("HBDailyEnter/button/Finger"));
        for (int i = 0; i < 60 && Host.Find("Head/btnLevel") == null; i++) Host.RunFrames(1f);
        Assert.NotNull(Host.Find("Head/btnLevel"));
        Assert.Null(Host.Find("Head/levelProgress"));

        // Left alone for 10 s, the button opens the reward by itself; closing pays it once.
        Host.RunFrames(10.5f);
        Assert.Contains("txtTitle: Level Up", Play.Show("CollectWindow"));
        double reward = LevelReward, gold = Gold;
        Play.Click("CollectWindow/Root/btnClose");
        Assert.Equal(2, Grade.CurGrade);
        Assert.InRange(Gold - gold, reward, reward + 1200);
        Assert.Null(Host.Find("CollectWindow"));
        Assert.Contains("Head/btnLevel", Play.Show("Head"));
        // The grade change reaches the refits, the red-packet hint and the panel.
        Assert.Equal(RefitItemState.Normal, Singleton<RefitMgr>.Instance.GetRefitInfoList(0).First(r => r.refRefit.Des == "Trees").itemState);
        Assert.NotNull(Host.Find("HBDailyEnter/button/Finger"));

        // The 575 left cover level 2 (345): the button's reward, x3 by the ad.
        Play.Click("Head/btnLevel");
        Host.RunFrames(1.5f);
        reward = LevelReward;
        gold = Gold;
        Play.Click("CollectWindow/Root/btnCollect");
        Host.RunFrames(0.2f);
        Assert.Contains("Ad reward_video 7", Host.Records);
        Assert.Equal(3, Grade.CurGrade);
        Assert.InRange(Gold - gold, 3 * reward, 3 * reward + 1200);
        Assert.Empty(Host.Errors);
    }

    static string CarPath(CarInfo car) => car.CurPathCreator.transform.parent.name + "/" + car.CurPathCreator.name;

    [Fact] public void GradeTenOpensTheSecondRoad() => Sandbox.Run(typeof(WorldTests), nameof(SecondRoadBody));
    static void SecondRoadBody()
    {
        LocalSave.SetInt("Grade_Level", 9);
        LocalSave.SetString("Grade_Exp", "1000");
        LocalSave.SetInt("BottomCarData0", 3);
        Play.Start();
        var cars = Singleton<CarMgr>.Instance.GetCarInfoList(0).Where(c => c.CurCarState != CarState.None).ToList();
        Assert.NotNull(Host.Find("RoadRoot(Clone)/World0/Road1"));
        Assert.All(cars, c => Assert.Equal("Road1/car0", CarPath(c)));

        Play.Click("Head/btnLevel");
        Host.RunFrames(1f);
        Play.Click("CollectWindow/Root/btnClose");
        Host.RunFrames(0.5f);
        Assert.Equal(10, Grade.CurGrade);
        Assert.Contains("txtDes: Unlock a new road!", Play.Show("UnlockWindow"));
        Assert.Null(Host.Find("RoadRoot(Clone)/World0/Road1"));
        Assert.NotNull(Host.Find("RoadRoot(Clone)/World0/Road2"));
        Assert.All(cars, c => Assert.Equal("Road2/car0", CarPath(c)));
        Play.Click("UnlockWindow/Root/btnSure");
        Assert.Null(Host.Find("UnlockWindow"));
        Assert.Empty(Host.Errors);
    }

    static GameObject Station(string name) => UpgradeTests.Row("StationWindow/Root/SR/content", name, "unlock/txtDes");

    static int ShownRows(string child) => Host.Find("StationWindow/Root/SR/content").transform is Transform t
        ? Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).gameObject.activeSelf && t.GetChild(i).Find(child).gameObject.activeSelf) : 0;

    [Fact] public void UnlockAndChooseWorlds() => Sandbox.Run(typeof(WorldTests), nameof(WorldsBody));
    static void WorldsBody()
    {
        // Grade 50 with the world button reached: France can be unlocked, the others show their progress.
        LocalSave.SetInt("Grade_Level", 50);
        LocalSave.SetInt("BottomCarData0", 8);
        Play.Start(3f);
        Play.Click("btnWorld");
        Host.RunFrames(0.5f);
        string list = Play.Show("StationWindow");
        Assert.Equal(8, Host.Find("StationWindow/Root/SR/content").transform.childCount - 1);
        Assert.Equal(6, ShownRows("lock"));
        Assert.Contains("Locked: LV 100", list);
        Assert.Contains("txtProgress: Unlock 49%", list);
        Assert.NotNull(Host.Find("btnStation(Clone)/unlock/imgChoose"));
        GameObject france = Station("France");
        Assert.Equal("$10K", UpgradeTests.Text(france, "unlock/txtCost"));

        // Unlocking pays 10K, chooses France, and offers the new-world reward.
        double gold = Gold;
        Assert.True(UpgradeTests.Tap(france, "unlock/btnUnlock"));
        Host.RunFrames(1.5f);
        Assert.InRange(gold - Gold, 10000, 10100);
        Assert.Equal(1, Singleton<WorldMgr>.Instance.WorldID);
        Assert.Null(Host.Find("StationWindow"));
        Assert.Contains("txtTitle: New World Reward", Play.Show("CollectWindow"));
        gold = Gold;
        Play.Click("CollectWindow/Root/btnCollect");
        Assert.InRange(Gold - gold, 50000, 50100);
        Assert.False(Singleton<WorldMgr>.Instance.worldInfoList[1].HasReward());

        // Every view follows: the road, the refits and the bottom tiles are France's.
        Assert.NotNull(Host.Find("RoadRoot(Clone)/World1"));
        Assert.Null(Host.Find("RoadRoot(Clone)/World0"));
        Assert.NotNull(Host.Find("RefitRoot(Clone)/World1"));
        Assert.Contains("txtCost: $99K", Play.Show("BottomPanel/content"));

        // Choosing America switches back; the first close of the list gives 10K once.
        Play.Click("btnWorld");
        Assert.True(UpgradeTests.Tap(Station("America")));
        Host.RunFrames(0.5f);
        Assert.Equal(0, Singleton<WorldMgr>.Instance.WorldID);
        Assert.NotNull(Host.Find("RoadRoot(Clone)/World0"));
        Play.Click("btnWorld");
        Play.Click("StationWindow/Root/btnClose");
        Host.RunFrames(0.5f);
        Assert.Contains("txtDes: Unlock the next world progress 100%", Play.Show("WorldTipWindow"));
        gold = Gold;
        Play.Click("WorldTipWindow/Root/btnSure");
        Assert.InRange(Gold - gold, 10000, 10100);
        Play.Click("btnWorld");
        Play.Click("StationWindow/Root/btnClose");
        Assert.Null(Host.Find("WorldTipWindow"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void ExperienceEachLevelNeeds() => Sandbox.Run(typeof(WorldTests), nameof(ExperienceBody));
    static void ExperienceBody()
    {
        LocalSave.SetString("Grade_Exp", "299");
        Play.Start();
        // From here no frame runs, so no lap adds experience: level L needs 300 x 1.15^(L-1).
        Assert.False(Grade.CanGradeUp());
        Assert.Equal(299 / 300f, Grade.GradeProgress(), 4);
        Send.SendMsg(SendType.AddExp, new BigNumber(1));
        Assert.True(Grade.CanGradeUp());
        Grade.AutoRunData();
        Assert.Equal(2, Grade.CurGrade);
        Assert.Equal(0f, Grade.GradeProgress());
        Send.SendMsg(SendType.AddExp, new BigNumber(344));
        Assert.False(Grade.CanGradeUp());
        Send.SendMsg(SendType.AddExp, new BigNumber(1));
        Assert.True(Grade.CanGradeUp());

        // A big gain is spent level by level; the rest stays for the next.
        Send.SendMsg(SendType.AddExp, new BigNumber(1e6));
        double left = 1e6 + 345;
        int grade = 2;
        for (double need = 345; left >= need; need = 300 * Math.Pow(1.15, grade - 1)) { left -= need; grade++; }
        while (Grade.CanGradeUp()) Grade.AutoRunData();
        Assert.Equal(grade, Grade.CurGrade);
        Assert.Equal(left / (300 * Math.Pow(1.15, grade - 1)), Grade.GradeProgress(), 3);
        Assert.Empty(Host.Errors);
    }

    [Fact] public void ThresholdsFollowTheGrade() => Sandbox.Run(typeof(WorldTests), nameof(ThresholdsBody));
    static void ThresholdsBody()
    {
        LocalSave.SetInt("RefitTrees0", 3);
        Play.Start();
        var worlds = Singleton<WorldMgr>.Instance.worldInfoList;
        RefitInfo Refit(int w, string des) => Singleton<RefitMgr>.Instance.GetRefitInfoList(w).First(r => r.refRefit.Des == des);
        bool Open(RefitInfo r) => r.itemState == RefitItemState.Normal;

        // The grade climbs from 1 to 75 through the game's own level-up, with no frame in between.
        Send.SendMsg(SendType.AddExp, new BigNumber(1e9));
        for (int g = 1; g <= 75; g++)
        {
            if (g > 1) Grade.AutoRunData();
            Assert.Equal(g, Grade.CurGrade);
            // Roads: stage 2 from 10 grades past the world's 50 x w, stage 3 from 20.
            for (int w = 0; w < 2; w++)
                Assert.Equal(g < 10 + 50 * w ? 1 : g < 20 + 50 * w ? 2 : 3, Singleton<RoadMgr>.Instance.GetRoadLevel(w));
            // Worlds: world w can be unlocked from grade 50 x w.
            for (int w = 1; w < 8; w++)
                Assert.Equal(g >= 50 * w ? StationState.CanUnlock : StationState.Lock, worlds[w].State);
            // Refits: UnlockLevel + 50 x w + AddLevel x level (Trees level 3: 2 + 6).
            Assert.Equal((g >= 8, g >= 5, g >= 8, g >= 10, g >= 52),
                (Open(Refit(0, "Trees")), Open(Refit(0, "Balloon")), Open(Refit(0, "Fountain")), Open(Refit(0, "Speed Up")), Open(Refit(1, "Trees"))));
        }
        // A world costs 10000 x 1000^(w-1).
        Assert.Equal((1e4, 1e10), (worlds[1].GetCost().TurnToDouble(), worlds[3].GetCost().TurnToDouble()));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void AWorldChangeStopsTheTipsInFlight() => Sandbox.Run(typeof(WorldTests), nameof(TipsBody));
    static void TipsBody()
    {
        Play.Start();
        // A refit tip still flying when the world changes is recycled; the next tip reuses it and lasts its own time.
        Vector3 at = Host.Find("Station").transform.position;
        Send.SendMsg(SendType.CreateRefitTip, at, "icon_human", 0.75f);
        Host.RunFrames(0.2f);
        Singleton<WorldMgr>.Instance.WorldID = 0;
        Assert.Null(Host.Find("TopPanel/imgRefit(Clone)"));
        Send.SendMsg(SendType.CreateRefitTip, at, "icon_human", 2f);
        Host.RunFrames(1f);
        Assert.NotNull(Host.Find("TopPanel/imgRefit(Clone)"));
        Assert.Empty(Host.Errors);
    }
}
